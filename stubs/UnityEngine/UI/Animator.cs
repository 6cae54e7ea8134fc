// Stand-in for Unity's UnityEngine.Animator (engine not available headless): records parameters, triggers and the
// state named by Play; draws no clips and makes no transitions, but where the host's tables give a trigger's or state's
// clip (its length, the methods its animation events call and the child objects it keeps shown), it shows those
// objects while the clip plays and calls those methods on the object's scripts when the clip ends.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public bool IsName(string name) { return this.name == name; }
        public bool IsTag(string tag) { return this.tag == tag; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>Every trigger set, in order (for the host and tests to read).</summary>
        public readonly List<string> triggerLog = new List<string>();
        public string currentState { get; private set; } = "";
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        readonly Dictionary<string, KeyValuePair<float, string[]>> clipEvents = new Dictionary<string, KeyValuePair<float, string[]>>();
        readonly Dictionary<string, string[]> clipShows = new Dictionary<string, string[]>();

        /// <summary>Controller data (the host's tables): the clip a trigger or state plays, its length in seconds and the
        /// methods its animation events call.</summary>
        public void AddClipEvents(string triggerOrState, float length, params string[] methods)
        {
            clipEvents[triggerOrState] = new KeyValuePair<float, string[]>(length, methods);
        }

        /// <summary>Controller data: the child objects (paths under this one) a clip keeps active while it plays.</summary>
        public void AddClipShows(string triggerOrState, params string[] paths) { clipShows[triggerOrState] = paths; }

        void Show(string triggerOrState, bool shown)
        {
            if (clipShows.TryGetValue(triggerOrState, out string[] paths))
                foreach (string path in paths) transform.Find(path)?.gameObject.SetActive(shown);
        }

        // The clip plays while the object is active; as it ends, each event calls its method on every script of the object.
        void PlayClip(string triggerOrState)
        {
            if (!clipEvents.TryGetValue(triggerOrState, out KeyValuePair<float, string[]> clip) || !isActiveAndEnabled) return;
            Show(triggerOrState, true);
            Engine.CallAt(Time.time + clip.Key, () =>
            {
                if (!isActiveAndEnabled) return;
                Show(triggerOrState, false);
                foreach (string method in clip.Value)
                    foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                        try { mb.CallByName(method, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            });
        }

        public void SetTrigger(string name) { parameters[name] = true; triggerLog.Add(name); PlayClip(name); }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; PlayClip(stateName); }
        public void Rebind() { parameters.Clear(); currentState = ""; }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = currentState, tag = "" }; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = "", tag = "" }; }
    }
}
