// Stand-in for the Unity player loop (engine not available headless): the host calls Engine.Frame(); each frame
// loads a requested scene, advances simulated time, runs Start/Update/coroutines/Invoke/clip events/LateUpdate and
// end-of-frame work, then destroys what was destroyed during the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public enum Phase { Update, EndOfFrame }
        internal class Invocation { public string method; public float at; public float repeat; }

        static readonly List<GameObject> objects = new List<GameObject>();
        // Scripts in the order they were made (a scene's load order), so Start/Update run in that order after removals too.
        static readonly SortedSet<MonoBehaviour> tracked = new SortedSet<MonoBehaviour>(Comparer<MonoBehaviour>.Create((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID())));
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<Action, float>> timedCalls = new List<KeyValuePair<Action, float>>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool buildingAssets;
        static int loading;
        static string pendingScene;
        static readonly List<AsyncOperation> pendingSceneOps = new List<AsyncOperation>();

        /// <summary>Seconds of game time each frame advances.</summary>
        public static float step = 1f / 30f;
        /// <summary>Set by the host: builds the named scene's objects.</summary>
        public static Action<string> SceneBuilder;
        public static string activeScene = "";
        public static bool quitRequested;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToList(); }
        internal static void Track(MonoBehaviour mb) { tracked.Add(mb); }

        /// <summary>Objects created inside this call are prefabs (assets): no lifecycle, not found by Find.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = buildingAssets;
            buildingAssets = true;
            try { return build(); } finally { buildingAssets = was; }
        }

        /// <summary>Objects built inside this call get Awake/OnEnable only once all of them exist, as a scene load does.</summary>
        public static void BuildScene(Action build)
        {
            loading++;
            try { build(); }
            finally
            {
                if (--loading == 0)
                {
                    var awake = pendingAwake.ToList();
                    pendingAwake.Clear();
                    foreach (Component c in awake) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c as MonoBehaviour);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset || !(c is MonoBehaviour mb)) return;
            tracked.Add(mb);
            if (loading > 0) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject go in root.Descendants(true).ToList())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && !go.isAsset)
                    {
                        tracked.Add(mb);
                        if (loading > 0) pendingAwake.Add(mb);
                        else if (go.activeInHierarchy) Wake(mb);
                    }
            if (!root.isAsset && !objects.Contains(root)) foreach (GameObject go in root.Descendants(true)) if (!objects.Contains(go)) objects.Add(go);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb == null) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (GameObject g in go.Descendants(true).ToList())
            {
                if (g != go && !g.activeSelf) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (active) { if (loading > 0 && !mb.awoken) pendingAwake.Add(mb); else Wake(mb); }
                    else
                    {
                        mb.StopAllCoroutines();
                        if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled) Wake(mb);
            else if (mb.awoken) Call(mb, "OnDisable");
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[key] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, null);
                // Any parameterless message that returns an IEnumerator runs as a coroutine here,
                // including Awake and OnEnable, unlike Unity, where Awake and OnEnable cannot be
                // coroutines.
                if (r is System.Collections.IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>
        /// Each call is one frame of fixed length. Unlike the Unity player loop, it has no
        /// FixedUpdate, no physics step and no OnGUI.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null) LoadPendingScene();
            Time.Advance(step);
            List<MonoBehaviour> live = tracked.Where(mb => !mb.destroyed).ToList();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (MonoBehaviour mb in live)
            {
                foreach (Coroutine co in mb.coroutines.ToList()) if (!mb.destroyed) co.Step(Phase.Update);
                foreach (Invocation inv in mb.invocations.ToList())
                {
                    if (mb.destroyed || Time.time < inv.at || !mb.invocations.Contains(inv)) continue;
                    if (inv.repeat >= 0f) inv.at += Math.Max(inv.repeat, step); else mb.invocations.Remove(inv);
                    try { mb.CallByName(inv.method, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            foreach (var pair in timedCalls.ToList())
                if (Time.time >= pair.Value) { timedCalls.Remove(pair); pair.Key(); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            foreach (MonoBehaviour mb in live)
                foreach (Coroutine co in mb.coroutines.ToList()) if (!mb.destroyed) co.Step(Phase.EndOfFrame);
            foreach (var pair in timedDestroy.ToList())
                if (Time.time >= pair.Value) { timedDestroy.Remove(pair); toDestroy.Add(pair.Key); }
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            tracked.RemoveWhere(mb => mb.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>Runs the action in the first frame at or after the given game time (an Animator's clip ending).</summary>
        internal static void CallAt(float at, Action action) { timedCalls.Add(new KeyValuePair<Action, float>(action, at)); }
        internal static void DestroyLater(Object o, float at) { timedDestroy.Add(new KeyValuePair<Object, float>(o, at)); }
        internal static void DestroyAtEndOfFrame(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (active && mb.enabled && mb.awoken) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            var op = new AsyncOperation();
            pendingSceneOps.Add(op);
            return op;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            BuildScene(() => SceneBuilder?.Invoke(name));
            var ops = pendingSceneOps.ToList();
            pendingSceneOps.Clear();
            // Every waiting load finishes together in the frame after the request, unlike Unity,
            // where LoadSceneAsync can span several frames and allowSceneActivation can hold it
            // back.
            foreach (AsyncOperation op in ops) op.done = true;
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        /// <summary>OnApplicationPause/OnApplicationQuit on every live behaviour, as the player sends them.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in tracked.Where(m => !m.destroyed && m.awoken).ToList())
            {
                MethodInfo m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        /// <summary>Forgets every object and resets the clock (a fresh start for tests).</summary>
        public static void Reset()
        {
            // An OnDestroy that reaches a lazy singleton (NotificationCenter.Instance) makes a new object: destroy it too,
            // or it outlives the reset, untracked, with the old run's subscribers.
            for (int pass = 0; pass < 5 && objects.Any(g => !g.destroyed); pass++)
                foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); tracked.Clear(); toDestroy.Clear(); timedDestroy.Clear(); timedCalls.Clear(); pendingAwake.Clear();
            pendingScene = null; activeScene = ""; quitRequested = false; WebSettings.Offline = false;
            Time.Reset();
        }
    }
}
