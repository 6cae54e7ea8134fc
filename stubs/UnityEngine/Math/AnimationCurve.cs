// Stand-in for Unity's UnityEngine.AnimationCurve/Keyframe (engine not available headless): Evaluate interpolates linearly between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Only time and value here; Unity's keyframes also carry tangents, which Unity's curve
        /// uses to shape each segment.
        /// </summary>
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get => list.ToArray();
            set { list.Clear(); if (value != null) list.AddRange(value); list.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => list.Count;
        public float Evaluate(float t)
        {
            if (list.Count == 0) return 0f;
            if (t <= list[0].time) return list[0].value;
            for (int i = 1; i < list.Count; i++)
            {
                if (t > list[i].time) continue;
                Keyframe a = list[i - 1], b = list[i];
                float span = b.time - a.time;
                return span <= 0 ? b.value : a.value + (b.value - a.value) * (t - a.time) / span;
            }
            return list[list.Count - 1].value;
        }
    }
}
