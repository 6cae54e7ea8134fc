// Stand-in for Unity's UnityEngine.WWW (engine not available headless): a real HTTP GET through System.Net.Http,
// done on a later frame; named hosts go to GAME_SERVER. LoadFromCacheOrDownload keeps the bundle in Caching.
using System;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task task;
        readonly int startFrame = Time.frameCount;
        byte[] data = new byte[0];
        string failure;
        AssetBundle bundle;

        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            task = WebSettings.Run(Fetch);
        }

        WWW(string url, int version)
        {
            this.url = url;
            byte[] cached = Caching.Read(url, version);
            if (cached != null) { data = cached; task = Task.CompletedTask; }
            else task = WebSettings.Run(Fetch).ContinueWith(t => { if (failure == null) Caching.Write(url, version, data); });
        }

        async Task Fetch()
        {
            try
            {
                using (var res = await WebSettings.Http.GetAsync(WebSettings.Route(url)))
                {
                    data = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
        }

        public bool isDone { get { return task.IsCompleted && Time.frameCount > startFrame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // The body is read as a bundle manifest; null when the download failed or is not one.
        public AssetBundle assetBundle
        {
            get
            {
                if (ReferenceEquals(bundle, null) && isDone && failure == null) bundle = AssetBundle.FromManifest(text);
                return bundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

        public void Dispose() { }
    }
}
