// Stand-in for Unity's UnityEngine.Events (engine not available headless): UnityAction delegates and UnityEvents
// holding the persistent listeners a scene or prefab wires in the inspector (a target object and a method name, kept
// and remapped into the clone on Instantiate) and runtime listeners; persistent ones run first, each in added order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // What the inspector wires (scene and prefab data, given by the host): the target's method, public or not.
        public void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
        // The persistent calls run first, then a copy of the runtime list, so a listener may add or remove listeners.
        protected Delegate[] Snapshot(params object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == call.methodName && (x.GetParameters().Length == 0 || x.GetParameters().Length == args.Length));
                m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args);
            }
            return listeners.ToArray();
        }

        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot(arg0)) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot(arg0, arg1)) a(arg0, arg1); }
    }
}
