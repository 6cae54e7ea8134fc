// Stand-in helper for the SDK stand-ins (no SDK of its own): runs their callbacks on a later frame, where the real
// services answer asynchronously (store, ads, analytics engagements), from one hidden kept-alive object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
    internal sealed class Runner : MonoBehaviour
    {
        internal readonly List<KeyValuePair<int, Action>> due = new List<KeyValuePair<int, Action>>();

        void Update()
        {
            var now = due.FindAll(d => d.Key < Time.frameCount);
            due.RemoveAll(d => d.Key < Time.frameCount);
            foreach (var d in now)
            {
                try { d.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    static Runner runner;

    public static void Run(Action action)
    {
        if (runner == null)
        {
            var go = new GameObject("SdkStandInCallbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.due.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }
}
