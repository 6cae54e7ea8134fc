// Stand-in for the network layer under Unity's web clients (engine not available headless): one shared HttpClient,
// and the GAME_SERVER setting (127.0.0.1:PORT) that sends every request for a named host to the stand-in server.
// The host can take the device offline: then no request or socket connect gets through.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class WebSettings
    {
        static int inFlight;

        /// <summary>Web requests and socket connects under way (the host may wait on them between frames).</summary>
        public static int InFlight { get { return inFlight; } }

        // Runs network work off the main thread, counted in InFlight until it ends.
        internal static Task Run(Func<Task> work)
        {
            Interlocked.Increment(ref inFlight);
            return Task.Run(work).ContinueWith(t => { Interlocked.Decrement(ref inFlight); return t; }).Unwrap();
        }

        /// <summary>Host: the device has no network (reachability NotReachable, every request fails, sockets drop).</summary>
        public static bool Offline;

        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // Loopback addresses go as they are; any other host goes to http(s)/ws(s)://GAME_SERVER with path and query kept.
        internal static Uri Route(string url)
        {
            if (Offline) throw new HttpRequestException("network unreachable (offline)");
            var uri = new Uri(url);
            if (uri.IsLoopback) return uri;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("GAME_SERVER is not set; not calling " + uri.Host);
            string scheme = uri.Scheme == "ws" || uri.Scheme == "wss" ? "ws" : "http";
            return new Uri(scheme + "://" + server + uri.PathAndQuery);
        }

        // JSON text to a tree, keeping date-like strings as they are.
        internal static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }
    }
}
