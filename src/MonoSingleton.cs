using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static string _name;
    static T _instance = default(T);
    static object _sysLock = new object();
    protected abstract void Init();
    protected abstract void UnInit();

    public static T Instance
    {
        get
        {
            // The lazy path makes a new GameObject when no instance exists. It is called _name
            // because the static field is never assigned. Adding the component runs Awake, which
            // runs Init.
            if (_instance == null)
            {
                lock (_sysLock)
                {
                    _instance = new GameObject(_name, typeof(T)).GetComponent<T>();
                    _instance.name = string.Format("[{0}]", typeof(T));
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if(_instance == null)
        {
            lock (_sysLock)
            {
                _instance = this as T;
                // Init runs inside Awake, so inspector-set references are already in place. A
                // second copy removes only this component, not its GameObject.
                _instance.Init();
            }
        }
        else
        {
            Destroy(this);
        }
    }
    private void OnDestroy()
    {
        // Only the live instance clears the shared one; a duplicate removed in Awake leaves it.
        if (_instance == this)
        {
            UnInit();
            _instance = null;
        }
    }
    private void OnApplicationQuit()
    {
        // Clears the static so the next play session in the editor does not see a dead instance.
        UnInit();
        _instance = null;
    }
}
