// Stand-in for the Timers library: one-shot timers run on the frame loop, skipped when their owner is
// destroyed, and cleared by the action they were given.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Timers
{
    public class Timer
    {
        internal readonly Object owner;
        internal readonly float due;
        readonly UnityAction action;

        internal Timer(Object owner, float due, UnityAction action)
        {
            this.owner = owner;
            this.due = due;
            this.action = action;
        }

        public UnityAction Delegate() => action;
    }

    public class TimersManager : MonoBehaviour
    {
        static TimersManager instance;
        readonly List<Timer> timers = new List<Timer>();

        public static TimersManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("TimersManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TimersManager>();
                }
                return instance;
            }
        }

        public Timer SetTimer(Object owner, float interval, UnityAction action)
        {
            var timer = new Timer(owner, Time.time + interval, action);
            timers.Add(timer);
            return timer;
        }

        public void ClearTimer(UnityAction action) => timers.RemoveAll(t => t.Delegate() == action);

        void Update()
        {
            foreach (Timer timer in timers.ToArray())
            {
                if (timer.due > Time.time || !timers.Remove(timer)) continue;
                if (timer.owner != null) timer.Delegate()();
            }
        }
    }
}
