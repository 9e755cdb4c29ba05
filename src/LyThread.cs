/*
 * Marshals actions from any thread onto the Unity main thread. init, called on the main thread,
 * records that thread and creates a hidden helper object that survives scene loads. The helper's
 * coroutine drains the queue every 0.2 seconds of real time, so Time.timeScale does not stop it.
 * DispatchToMainThread runs an action at once on the recorded thread and otherwise appends it
 * under a mutex. runOnAppMainThread routes through a replaceable delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class LyThread
{
    internal static class MainThreadDispatcher
    {
        private static List<Action> dispatchActions = new List<Action>();
        private static Mutex dispatchActionsMutex = new Mutex();
        public static int currentFrame = 0;

        // MainThread
        private static Thread mainThread = null;

        private static bool helperCreated;

        public static void init()
        {
            // check main thread
            if (mainThread == null)
            {
                Thread thread = Thread.CurrentThread;
                ApartmentState appState = thread.GetApartmentState();
                // A thread that looks like a worker (multithreaded apartment, managed id above 1,
                // or pool thread) is refused. mainThread then stays null and every later dispatch
                // is queued.
                if (appState == ApartmentState.MTA || thread.ManagedThreadId > 1 || thread.IsThreadPoolThread)
                {
                    Debug.Log("Trying to Init a WorkerThread as the MainThread! ");
                }
                else
                {
                    mainThread = thread;
                }
            }

            // Repeated init calls create only one helper.
            if (!helperCreated)
                createHelperGameObject();
        }

        private static void createHelperGameObject()
        {
            var helperObj = new GameObject("MainThreadDispatchHelper");

            var helper = helperObj.AddComponent<MainThreadDispatchHelper>();
            // Hidden and not saved with the scene; DontDestroyOnLoad keeps it across scene
            // changes.
            helper.hideFlags = helperObj.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(helperObj);
            helperCreated = true;
        }

        public static void update()
        {
            dispatchActionsIfPresent();
        }

        static void dispatchActionsIfPresent()
        {
            if (dispatchActions != null && dispatchActions.Count > 0)
            {
                // Swaps in a fresh list under the lock and runs the old one after releasing it.
                // Producers are blocked only for the swap, and actions that dispatch more work add
                // to the new list, which runs on a later tick.
                dispatchActionsMutex.WaitOne();
                var _dispatchActions = dispatchActions;
                dispatchActions = new List<Action>();
                dispatchActionsMutex.ReleaseMutex();

                foreach (var action in _dispatchActions)
                {
                    action();
                }
            }
        }

        public static void DispatchToMainThread(Action action)
        {
            if (Thread.CurrentThread==MainThreadDispatcher.mainThread)
            {
                action();
                return;
            }

            dispatchActionsMutex.WaitOne();
            dispatchActions.Add(action);
            dispatchActionsMutex.ReleaseMutex();
        }
    }

    internal class MainThreadDispatchHelper : MonoBehaviour
    {
        float WaitForSecondsTime = 0.2f;
        private Coroutine coroutine;

        void Awake()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            coroutine = StartCoroutine(UpdateTime());
        }

        private IEnumerator UpdateTime()
        {
            while (true)
            {
                // Queued actions can therefore wait up to 0.2 seconds before running.
                yield return new WaitForSecondsRealtime(WaitForSecondsTime);
                UpdateMainThreadDispatcher();
            }
        }
        void UpdateMainThreadDispatcher()
        {
            MainThreadDispatcher.update();
        }
    }

    public delegate void RunOnMainThreadFunc(Action action);
    private static RunOnMainThreadFunc m_runOnMainThreadFunc;

    public static void init()
    {
        MainThreadDispatcher.init();
        // Replaces any delegate set earlier through setRunOnMainThreadFunc, so a custom one has to
        // be set after init.
        m_runOnMainThreadFunc = MainThreadDispatcher.DispatchToMainThread;

    }
    /// <summary>
    /// 开发者可以自己 处理 线程转主线程 ，在GaltaBex.init之前设置
    /// <para>1.初始化时在主线程调用LyThread.init；</para>
    /// <para>2.在主线程Update每帧调用（建议时机为SDK接口setRunOnMainThreadFunc之前，不然会导致截屏分享无效）。</para>
    /// </summary>
    /// <param name="runOnMainThreadFunc">回调函数，由开发自己来实现把传入的action在触发到主线程</param>
    public static void setRunOnMainThreadFunc(RunOnMainThreadFunc runOnMainThreadFunc)
    {
        m_runOnMainThreadFunc = runOnMainThreadFunc;
    }

    public static void runOnAppMainThread(Action action)
    {
        // With no delegate set, the action runs synchronously on whichever thread called this.
        if (m_runOnMainThreadFunc == null)
        {
            action();
            return;
        }
        m_runOnMainThreadFunc(action);
    }
}
