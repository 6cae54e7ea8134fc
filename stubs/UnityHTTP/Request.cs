// Stand-in for the UnityHTTP library's Request and Response (plugin not available headless): real HTTP through
// System.Net.Http with a JSON body; callbacks run on the main thread, on a later frame.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UnityHTTP
{
    public class Request
    {
        public string method;
        public Uri uri;
        public Response response;
        public Exception exception;
        readonly string body;
        Task task;
        int sentFrame;

        public Request(string method, string uri) { this.method = method.ToUpperInvariant(); this.uri = new Uri(uri); }
        public Request(string method, string uri, Hashtable data) : this(method, uri) { body = JsonConvert.SerializeObject(data); }

        public bool isDone { get { return task != null && task.IsCompleted && Time.frameCount > sentFrame; } }

        public void Send() { Send(null); }
        public void Send(Action<Request> callback)
        {
            sentFrame = Time.frameCount;
            task = WebSettings.Run(Run);
            if (callback != null) WebRunner.Poll(() => { if (!isDone) return false; callback(this); return true; });
        }

        async Task Run()
        {
            var r = new Response();
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), WebSettings.Route(uri.AbsoluteUri));
                if (body != null) msg.Content = new StringContent(body, Encoding.UTF8, "application/json");
                using (HttpResponseMessage res = await WebSettings.Http.SendAsync(msg))
                {
                    r.status = (int)res.StatusCode;
                    r.message = res.ReasonPhrase;
                    r.bytes = await res.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e) { exception = e; r.message = e.Message; }
            if (exception == null && r.Object == null) exception = new Exception("HTTP " + r.status + ": response is not JSON");
            response = r;
        }
    }

    public class Response
    {
        public int status;
        public string message = "";
        public byte[] bytes = new byte[0];
        public string Text { get { return Encoding.UTF8.GetString(bytes); } }

        // The body as the library's JSON decoder gives it: Hashtable, ArrayList, string, double, bool; null if not JSON.
        public object Object
        {
            get
            {
                try { return Decode(WebSettings.ParseJson(Text)); } catch (JsonException) { return null; }
            }
        }

        static object Decode(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var h = new Hashtable();
                    foreach (JProperty p in ((JObject)t).Properties()) h[p.Name] = Decode(p.Value);
                    return h;
                case JTokenType.Array:
                    var a = new ArrayList();
                    foreach (JToken item in t) a.Add(Decode(item));
                    return a;
                case JTokenType.Integer: case JTokenType.Float: return t.Value<double>();
                case JTokenType.Null: return null;
                default: return ((JValue)t).Value;
            }
        }
    }
}
