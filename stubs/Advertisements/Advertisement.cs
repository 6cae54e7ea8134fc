// Stand-in for Unity Ads (UnityEngine.Advertisements; service not available here): once initialized an ad is
// ready, and Show finishes on a later frame with Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId) { initialized = true; }

        public static bool IsReady(string placementId) { return initialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Unity Ads] showing " + placementId);
            NextFrame.Run(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
