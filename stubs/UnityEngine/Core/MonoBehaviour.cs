// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available headless): coroutines (by IEnumerator or by
// method name), Invoke/InvokeRepeating/CancelInvoke by method name; the lifecycle is driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step(Engine.Phase.Update, true);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method yields null here, so no coroutine starts and nothing
            // is logged; Unity logs an error instead.
            Coroutine co = StartCoroutine((IEnumerator)CallByName(methodName, value));
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.Runs(routine)) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Engine.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
            Engine.Track(this);
        }
        public void CancelInvoke() { invocations.Clear(); }
        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }

        internal object CallByName(string methodName, object value)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1 || ps.Length == 0 && value != null) continue;
                    return m.Invoke(this, ps.Length == 0 ? null : new[] { value });
                }
            return null;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float wakeAt;
        int yieldedFrame;
        internal string methodName;
        public bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        bool Ready(Engine.Phase phase)
        {
            switch (waitingOn)
            {
                case null: return phase == Engine.Phase.Update;
                case WaitForEndOfFrame _: return phase == Engine.Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Engine.Phase.Update && Time.time >= wakeAt;
                case WaitForSecondsRealtime _: return phase == Engine.Phase.Update && Time.unscaledTime >= wakeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return phase == Engine.Phase.Update;
            }
        }

        internal void Step(Engine.Phase phase, bool first = false)
        {
            if (done) return;
            if (!first && (!Ready(phase) || phase == Engine.Phase.Update && Time.frameCount <= yieldedFrame)) return;
            waitingOn = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { stack.Push(nested); continue; }
                waitingOn = y;
                yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds w) wakeAt = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) wakeAt = Time.unscaledTime + r.seconds;
                if (waitingOn is Coroutine c && c.done || waitingOn is AsyncOperation op && op.isDone) { waitingOn = null; if (!first) continue; }
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Ready has no case for this type, so a coroutine yielding it resumes on the next Update
    /// phase, whereas Unity resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool done;
        public virtual bool isDone { get { return done; } }
    }
}
