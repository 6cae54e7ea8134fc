// Stand-in for the game's backend (the real service cannot be had here): an in-process HTTP and WebSocket server on
// 127.0.0.1 that keeps players in memory and answers the routes and socket events the game's code calls (the response
// classes in src/ give the field names). Its data (worlds, configs, shop, levels, card upgrades, bundles, Facebook
// friends and the players among them) is data.json beside the assembly. Its clock is the wall clock, or the host's
// game time once the host drives it (Advance).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server : IDisposable
    {
        /// <summary>Message of a maintenance window active now; null for none.</summary>
        public string Maintenance;
        /// <summary>The status answer marks this app version as one that must be updated.</summary>
        public bool ForceUpdate;

        public int Port { get; private set; }

        readonly WebApplication app;
        readonly JObject data;
        readonly object gate = new object();
        readonly Random rnd = new Random();
        bool disposed;

        Server()
        {
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            using (var reader = new JsonTextReader(File.OpenText(Path.Combine(dir, "data.json"))) { DateParseHandling = DateParseHandling.None })
                data = JObject.Load(reader);
            CreateDataPlayers();
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
            builder.Logging.ClearProviders();
            builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, 0));
            app = builder.Build();
            app.UseWebSockets();
            app.Run(Handle);
        }

        public static Server Start()
        {
            ClockSkew = 0;
            driven = false;
            var server = new Server();
            server.app.StartAsync().GetAwaiter().GetResult();
            server.Port = new Uri(server.app.Urls.First()).Port;
            return server;
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                foreach (Conn c in conns) c.ws.Abort();
            }
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>Test hook: seconds the server's clock runs ahead of the wall clock (time passing).</summary>
        public static int ClockSkew;

        static int Now { get { return (int)(ClockMs / 1000) + ClockSkew; } }

        // The server's clock (ms): the wall clock, until a host drives it with its game time (Advance); then timers wait
        // for it.
        static long clockMs;
        static bool driven;
        static long ClockMs { get { return driven ? clockMs : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
        readonly List<KeyValuePair<long, Action>> timers = new List<KeyValuePair<long, Action>>();

        /// <summary>The host's game time moved on by this much: the server's clock follows, and what falls due runs.</summary>
        public void Advance(float seconds)
        {
            lock (gate)
            {
                if (!driven) clockMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                driven = true;
                clockMs += (long)Math.Round(seconds * 1000);
                for (int due; (due = timers.FindIndex(t => t.Key <= clockMs)) >= 0; )
                {
                    Action action = timers[due].Value;
                    timers.RemoveAt(due);
                    Guarded(action);
                }
            }
        }

        // Runs the action under the lock once ms have passed on the server's clock.
        void After(int ms, Action action)
        {
            if (driven) timers.Add(new KeyValuePair<long, Action>(clockMs + ms, action));
            else Task.Delay(ms).ContinueWith(_ => Guarded(action));
        }

        async Task Handle(HttpContext ctx)
        {
            if (ctx.WebSockets.IsWebSocketRequest)
            {
                await Socket(ctx);
                return;
            }
            string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            string[] seg = ctx.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
            int status = 200;
            JToken answer;
            lock (gate)
            {
                try { answer = Route(ctx.Request.Method.ToUpperInvariant(), seg, body, ctx.Connection.LocalIpAddress.ToString(), ref status); }
                catch (Exception e) { status = 500; answer = Err("500", e.Message); }
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(answer.ToString(Formatting.None));
        }

        JToken Route(string method, string[] seg, string body, string host, ref int status)
        {
            if (seg.Length > 0 && Regex.IsMatch(seg[seg.Length - 1], @"^config-\d+\.json$"))
                return JObject.FromObject(new { gameService = new { host, port = Port } });
            JObject cdn = (JObject)data["cdn"];
            if (seg.Length > 1 && seg[0] == (string)cdn["bucket"])
                return Manifest(seg[seg.Length - 1], ref status);
            // deltaDNA's Engage: a POST to {engage URL}/{environment key}.
            if (method == "POST" && seg.Length == 1) return Engage(JObject.Parse(body));
            int gs = Array.IndexOf(seg, "gs");
            if (gs < 0 || gs + 1 >= seg.Length)
            {
                status = 404;
                return Err("404", "no such route");
            }
            string[] r = seg.Skip(gs + 2).ToArray();
            JObject json = (string.IsNullOrWhiteSpace(body) ? null : JToken.Parse(body)) as JObject ?? new JObject();
            string[] a;
            if (method == "GET")
            {
                if (Is(r, "status/*/*", out a)) return Status(a[1], cdn);
                if (Is(r, "asset-bundles/*/*/*", out a)) return BundleList(cdn);
                if (Is(r, "cards/config", out a)) return Ok(data["cardUpgrades"]);
                if (Is(r, "public-configs", out a)) return Ok(data["configs"]);
                if (Is(r, "levels", out a)) return Ok(data["levels"]);
                if (Is(r, "shop/items", out a)) return Ok(ShopItems());
                if (Is(r, "leaderboard/victory/*", out a)) return Leaderboard(a[0]);
                if (Is(r, "profile/facebook/*", out a)) return FacebookProfile(a[0], ref status);
                if (Is(r, "profile/*/friends", out a)) return WithPlayer(a[0], Friends);
                if (Is(r, "profile/*", out a)) return GetProfile(a[0]);
                if (Is(r, "*/gifts-history", out a)) return WithPlayer(a[0], p => Ok(new JArray(p.history)));
            }
            else if (method == "POST")
            {
                if (Is(r, "profile", out a)) return CreateProfile((string)json["id"], (string)json["name"]);
                if (Is(r, "profile/connect/*/facebook/*", out a)) return WithPlayer(a[0], p => ConnectFacebook(p, a[1]));
                if (Is(r, "profile/*/giftbox/*/unlock", out a)) return WithPlayer(a[0], p => UnlockBox(p, a[1]));
                if (Is(r, "profile/*/giftbox/*/demand", out a)) return WithPlayer(a[0], p => OpenBox(p, a[1], true));
                if (Is(r, "profile/*/giftbox/*/open", out a)) return WithPlayer(a[0], p => OpenBox(p, a[1], false));
                if (Is(r, "profile/*/daily-box/open", out a)) return WithPlayer(a[0], OpenDaily);
                if (Is(r, "profile/*/memories-box/open", out a)) return WithPlayer(a[0], OpenMemories);
                if (Is(r, "profile/*/ad-reward/*", out a)) return WithPlayer(a[0], p => AdReward(p, a[1], json));
                if (Is(r, "profile/*/vote/*/*", out a))
                    return WithPlayer(a[0], p => { p.vote = new Vote { status = a[1], count = int.Parse(a[2]) }; return Ok(JObject.FromObject(p.vote)); });
                if (Is(r, "*/tutorial/*/complete", out a)) return WithPlayer(a[0], p => CompleteTutorial(p, a[1]));
                if (Is(r, "shop/*/process-payment", out a)) return WithPlayer(a[0], p => ProcessPayment(p, json));
                if (Is(r, "shop/*/purchase/*/*", out a)) return WithPlayer(a[0], p => Purchase(p, a[1], int.Parse(a[2])));
                if (Is(r, "shop/*/purchase/*", out a)) return WithPlayer(a[0], p => Purchase(p, a[1], 0));
                if (Is(r, "cards/upgrade/*/*/*", out a)) return WithPlayer(a[0], p => UpgradeCard(p, int.Parse(a[1]), int.Parse(a[2])));
            }
            else if (method == "PUT")
            {
                if (Is(r, "profile/*/properties", out a)) return WithPlayer(a[0], p => SetProperties(p, json));
            }
            else if (method == "DELETE")
            {
                if (Is(r, "*/gifts-history/*", out a))
                    return WithPlayer(a[0], p => { p.history.RemoveAll(h => (string)h["uuid"] == a[1]); return Ok(new JObject()); });
            }
            status = 404;
            return Err("404", "no such route");
        }

        // Matches path segments against a pattern whose "*" parts are captured.
        static bool Is(string[] r, string pattern, out string[] args)
        {
            string[] p = pattern.Split('/');
            var found = new List<string>();
            args = null;
            if (p.Length != r.Length) return false;
            for (int i = 0; i < p.Length; i++)
            {
                if (p[i] == "*") found.Add(Uri.UnescapeDataString(r[i]));
                else if (p[i] != r[i]) return false;
            }
            args = found.ToArray();
            return true;
        }

        static JObject Ok(JToken payload)
        {
            return new JObject { ["status"] = "OK", ["utc"] = Now, ["data"] = payload };
        }

        static JObject Err(string code, string message)
        {
            return new JObject { ["status"] = "ERR", ["utc"] = Now, ["error"] = new JObject { ["code"] = code, ["message"] = message } };
        }

        const string StoreLink = "https://store.example/app";

        JToken Status(string version, JObject cdn)
        {
            int now = Now;
            // A window is listed only while there is maintenance; each window and version entry carries the store link.
            var windows = new JArray();
            if (Maintenance != null)
                windows.Add(new JObject { ["status"] = "active", ["from"] = now - 60, ["to"] = now + 3600, ["message"] = Maintenance, ["button"] = StoreLink });
            return Ok(new JObject
            {
                ["cdnPrefix"] = cdn["prefix"],
                ["maintenance"] = windows,
                ["assetBundle"] = new JObject { ["protocol"] = "https", ["domain"] = cdn["domain"], ["bucket"] = cdn["bucket"] },
                ["versions"] = new JArray(new JObject { ["platform"] = "ios", ["version"] = version, ["description"] = "", ["force"] = ForceUpdate, ["button"] = StoreLink })
            });
        }

        JToken BundleList(JObject cdn)
        {
            var list = new JArray();
            foreach (JObject b in data["bundles"])
                list.Add(new JObject
                {
                    ["name"] = b["name"], ["path"] = cdn["platform"] + "/" + b["name"], ["version"] = "1", ["lazy"] = "false",
                    ["startversion"] = "0", ["endversion"] = "0", ["downloadsize"] = "0.1"
                });
            return Ok(list);
        }

        // A bundle body: its name and its assets by Unity type; a world bundle ("cards": N) holds the card textures
        // "0".."N-1", the Background and Animation prefabs and the Front texture.
        JToken Manifest(string name, ref int status)
        {
            JObject b = data["bundles"].Cast<JObject>().FirstOrDefault(x => (string)x["name"] == name);
            if (b == null)
            {
                status = 404;
                return Err("404", "no such bundle");
            }
            var assets = b["assets"] == null ? new JArray() : (JArray)b["assets"].DeepClone();
            if (b["cards"] != null)
            {
                for (int i = 0; i < (int)b["cards"]; i++) assets.Add(Asset(i.ToString(), "Texture2D"));
                assets.Add(Asset("Background", "GameObject"));
                assets.Add(Asset("Front", "Texture2D"));
                assets.Add(Asset("Animation", "GameObject"));
            }
            return new JObject { ["name"] = name, ["assets"] = assets };
        }

        static JObject Asset(string name, string type)
        {
            return new JObject { ["name"] = name, ["type"] = type };
        }

        JToken Config(string id)
        {
            return data["configs"].First(c => (string)c["id"] == id)["value"];
        }
    }
}
