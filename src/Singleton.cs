/*
 * Lazily creates one instance per T under a lock and calls its Init once, at creation.
 */
using UnityEngine;

public abstract class Singleton<T> where T : Singleton<T>, new()
{
    private static T _instance = null;
    private static object _sysLock = new object();
    protected abstract void Init();
    protected abstract void UnInit();

    public static T Instance
    {
        get
        {
            lock (_sysLock)
            {
                if (_instance == null)
                {
                    _instance = new T();
                    _instance.Init();
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// Runs UnInit but keeps the static instance, so Instance goes on returning the same object
    /// without calling Init again.
    /// </summary>
    public virtual void Dispose()
    {
        UnInit();
    }
}
