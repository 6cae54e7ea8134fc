// Stand-in for the Facebook SDK for Unity (Facebook.Unity; service not available here): signs in one local user,
// whose id and name come from the settings FB_USER_ID / FB_USER_NAME; the graph answers "me" from that user and a
// "/<id>/picture" request with a blank texture; an app request is sent at once (a new request id, the recipients asked
// for). Callbacks are called at once.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    class Result : ILoginResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get { return JsonConvert.SerializeObject(ResultDictionary); } }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        static string UserId { get { return Environment.GetEnvironmentVariable("FB_USER_ID") ?? "100000000000001"; } }
        static string UserName { get { return Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Local Player"; } }

        static long requests = 1000000000000000;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { Permissions = new List<string>(permissions) };
            Debug.Log("[Facebook] signed in as " + UserName + " (" + UserId + ")");
            callback?.Invoke(new Result { ResultDictionary = { ["user_id"] = UserId } });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string path = query.Split('?')[0].Trim('/');
            var result = new Result();
            if (path == "me" && IsLoggedIn)
            {
                result.ResultDictionary["id"] = UserId;
                result.ResultDictionary["name"] = UserName;
            }
            else if (path.EndsWith("/picture")) result.Texture = new Texture2D(1, 1) { name = path };
            else result.Error = IsLoggedIn ? "Unsupported graph request: " + query : "Not logged in";
            callback?.Invoke(result);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // The request dialog sends at once: a new request id and the recipients asked for.
            Debug.Log("[Facebook] app request: " + message);
            callback?.Invoke(new Result { ResultDictionary = { ["request"] = (++requests).ToString(), ["to"] = new List<string>(to ?? new string[0]) } });
        }
    }
}
