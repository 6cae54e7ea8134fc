// Stand-in for Unity's UnityEngine.Events (engine not available headless): UnityAction delegates and UnityEvents
// holding runtime listeners, invoked in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // Copy of the list, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }
}
