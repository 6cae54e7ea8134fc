// Stand-in helper for Unity's main-thread callbacks of web requests (engine not available headless): a hidden object
// kept across scenes whose Update runs the pending checks until each reports it is finished.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal class WebRunner : MonoBehaviour
    {
        static WebRunner instance;
        static readonly List<Func<bool>> pending = new List<Func<bool>>();

        internal static void Poll(Func<bool> finished)
        {
            pending.Add(finished);
            if (instance == null)
            {
                instance = new GameObject("[web callbacks]").AddComponent<WebRunner>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        void Update()
        {
            foreach (Func<bool> check in pending.ToArray())
            {
                try { if (check()) pending.Remove(check); }
                catch (Exception e) { pending.Remove(check); Debug.LogException(e); }
            }
        }
    }
}
