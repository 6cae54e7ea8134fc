// Stand-in for Unity's UnityEngine.Animator (engine not available headless): records parameters, triggers and the
// state named by Play; plays no clips and makes no transitions.
using System.Collections.Generic;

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

        public void SetTrigger(string name) { parameters[name] = true; triggerLog.Add(name); }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void Rebind() { parameters.Clear(); currentState = ""; }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = currentState, tag = "" }; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = "", tag = "" }; }
    }
}
