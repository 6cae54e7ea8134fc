// Stand-in for the SocketIO plugin's SocketIOComponent (plugin not available headless): a WebSocket client
// (System.Net.WebSockets) speaking one JSON ["event", data] text message per event. It raises its own "open" and
// "connect" after connecting, "disconnect" and "close" when the connection ends ("connect_error" and "close" when it
// cannot connect), and every received event, on the main thread in Update. A url whose host is not loopback goes
// to GAME_SERVER, path kept. A connection that drops (the device offline: it drops at once) is tried again every
// reconnectDelay seconds of game time, raising "reconnect_attempt", "reconnect_error" and at last "open", "connect",
// "reconnect", as the library does; Close() ends it for good.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOComponent : MonoBehaviour
    {
        public string url = "ws://127.0.0.1:4567/socket.io/?EIO=4&transport=websocket";
        public string sid { get; private set; }
        public bool IsConnected { get; private set; }
        public float reconnectDelay = 5f;

        // Created on first use, so a prefab's clone never shares them with the prefab.
        Dictionary<string, List<Action<SocketIOEvent>>> handlers;
        ConcurrentQueue<SocketIOEvent> inbox;
        Connection conn;
        int attempts;
        float retryAt;

        class Connection
        {
            public readonly ClientWebSocket ws = new ClientWebSocket();
            public ConcurrentQueue<SocketIOEvent> inbox;
            public string url;
            public Task sending;
            public bool opened, closing, ended;
            public int attempt;

            public void Raise(params string[] names)
            {
                foreach (string n in names) inbox.Enqueue(new SocketIOEvent(n));
            }
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (handlers == null) handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
            if (!handlers.TryGetValue(ev, out var list)) handlers[ev] = list = new List<Action<SocketIOEvent>>();
            list.Add(callback);
        }

        public void Connect() { Open(0); }

        void Open(int attempt)
        {
            if (conn != null && !conn.ended) return;
            if (inbox == null) inbox = new ConcurrentQueue<SocketIOEvent>();
            var c = conn = new Connection { inbox = inbox, url = url, attempt = attempt };
            try
            {
                Uri target = WebSettings.Route(url);
                c.sending = WebSettings.Run(() => c.ws.ConnectAsync(target, CancellationToken.None));
            }
            catch (Exception e) { c.sending = Task.FromException(e); }
            Task.Run(() => Receive(c));
        }

        static async Task Receive(Connection c)
        {
            string failure = null;
            try { await c.sending; }
            catch (Exception e) { failure = e.Message; }
            if (c.ws.State != WebSocketState.Open)
            {
                Debug.LogError("[SocketIO stand-in] cannot connect to " + c.url + " " + failure);
                lock (c) { c.ended = true; if (!c.closing) c.Raise(c.attempt > 0 ? new[] { "reconnect_error" } : new[] { "connect_error", "close" }); }
                return;
            }
            lock (c)
            {
                if (c.closing) { c.ws.Abort(); c.ended = true; return; }
                c.opened = true;
                c.Raise("open", "connect");
                if (c.attempt > 0) c.inbox.Enqueue(Numbered("reconnect", c.attempt));
            }
            var buffer = new byte[8192];
            var message = new MemoryStream();
            try
            {
                while (c.ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await c.ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    SocketIOEvent ev = Parse(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                    lock (c) if (ev != null && !c.closing) c.inbox.Enqueue(ev);
                }
            }
            catch (Exception) { }
            lock (c) { if (!c.closing && !c.ended) c.Raise("disconnect", "close"); c.ended = true; }
        }

        static SocketIOEvent Numbered(string name, int n) { return new SocketIOEvent(name, new JSONObject(n.ToString()), n.ToString()); }

        /// <summary>
        /// Incoming text is read as a bare JSON array in the same way, with no packet-type prefix,
        /// so only a peer that sends this framing is understood.
        /// </summary>
        static SocketIOEvent Parse(string text)
        {
            try
            {
                var packet = (JArray)WebSettings.ParseJson(text);
                if (packet.Count < 2) return new SocketIOEvent((string)packet[0]);
                JToken data = packet[1];
                return new SocketIOEvent((string)packet[0], new JSONObject(data), data.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                Debug.LogError("[SocketIO stand-in] bad message " + text + ": " + e.Message);
                return null;
            }
        }

        public void Emit(string ev) { Send(new JArray(ev)); }
        public void Emit(string ev, JSONObject data) { Send(new JArray(ev, data == null ? JValue.CreateNull() : data.token)); }

        void Send(JArray packet)
        {
            Connection c = conn;
            if (c == null || c.ended) return;
            // Each event goes out as the bare JSON array text with no Socket.IO or Engine.IO
            // packet-type prefix, unlike the library, which frames an event as packet type 42
            // followed by the array.
            var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(packet.ToString(Formatting.None)));
            lock (c) c.sending = c.sending.ContinueWith(_ => c.ws.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
        }

        public void Close()
        {
            Connection c = conn;
            conn = null;
            IsConnected = false;
            if (c == null) return;
            lock (c)
            {
                if (c.opened && !c.ended) c.Raise("disconnect", "close");
                c.closing = true;
                c.sending = c.sending.ContinueWith(_ => c.ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None)).Unwrap();
            }
        }

        void Update()
        {
            Connection c = conn;
            if (c != null && WebSettings.Offline && c.opened && !c.ended) c.ws.Abort();
            else if (c != null && c.ended && (c.opened || c.attempt > 0) && Time.unscaledTime >= retryAt)
            {
                retryAt = Time.unscaledTime + reconnectDelay;
                inbox.Enqueue(Numbered("reconnect_attempt", ++attempts));
                Open(attempts);
            }
            if (inbox == null) return;
            while (inbox.TryDequeue(out SocketIOEvent e))
            {
                // Here sid is a new random GUID at each open, not the session id the server hands
                // out during the library's handshake.
                if (e.name == "open") { IsConnected = true; sid = Guid.NewGuid().ToString("N"); attempts = 0; }
                else if (e.name == "close") { IsConnected = false; retryAt = Time.unscaledTime + reconnectDelay; }
                if (handlers == null || !handlers.TryGetValue(e.name, out var list)) continue;
                foreach (Action<SocketIOEvent> handler in list.ToArray())
                {
                    try { handler(e); }
                    catch (Exception ex) { Debug.LogError("[SocketIO] handler for " + e.name + " failed: " + ex); }
                }
            }
        }

        void OnDestroy()
        {
            Connection c = conn;
            conn = null;
            if (c != null) lock (c) { c.closing = true; c.ws.Abort(); }
        }
    }
}
