// Stand-in for the game's backend, socket part: matchmaking (/gs/0.1/find answered with a computer opponent) and
// the match (/mf/0.1/*): it deals shuffled pairs, judges reveals and turns, plays the opponent, sends pings and ends
// the match with the progression paid. Its opponent answers a chat message now and then; the first timeout warns an
// idle player; a quit, or a connection not back within the reconnect window, ends the match as the leaver's defeat;
// hooks make the opponent leave, or freeze then shuffle. One WebSocket per connection, one JSON ["event", data] per
// text message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Outgoing messages go through each connection's unbounded channel, drained by one writer
    /// task, so Send never waits on the socket. Socket assembles whole text messages, parses each
    /// as an event array and handles it through Guarded under the shared gate lock, so match state
    /// changes one event at a time. Later runs a timer callback only if the match is not over and
    /// its epoch is unchanged; BeginTurn, EndTurn and Finish bump the epoch. A Match keeps its
    /// board as parallel arrays by tile, plus points and energy keyed by player id.
    /// </summary>
    sealed class Conn
    {
        public readonly WebSocket ws;
        public readonly Channel<string> outbox = Channel.CreateUnbounded<string>();
        public readonly string host;
        public Match match;

        public Conn(WebSocket ws, string host) { this.ws = ws; this.host = host; }

        public void Send(string ev, JToken payload)
        {
            outbox.Writer.TryWrite(new JArray(ev, payload).ToString(Formatting.None));
        }

        public async Task Write()
        {
            try
            {
                await foreach (string text in outbox.Reader.ReadAllAsync())
                    await ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception) { }
        }
    }

    sealed class Match
    {
        public string id, human, bot, botName;
        public JObject world;
        public Conn conn;
        public int[] values;
        public bool[] active, frozen, botFrozen;
        public readonly List<int> picks = new List<int>();
        public readonly Dictionary<string, int> points = new Dictionary<string, int>(), energy = new Dictionary<string, int>();
        public readonly Dictionary<int, int> botMemory = new Dictionary<int, int>();
        public readonly List<string> boosters = new List<string>(), usedThisTurn = new List<string>(), botBoosters = new List<string>();
        public string turn;
        public bool dealt, started, waitingNext, over, interactions;
        public int epoch, afk, fee, turnStarted, gameStarted;
        public int dropped;
        public bool botLeft;
    }

    public sealed partial class Server
    {
        const string Mf = "/mf/0.1/", Gs = "/gs/0.1/";
        readonly List<Conn> conns = new List<Conn>();
        readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();

        JObject MatchData { get { return (JObject)data["match"]; } }

        /// <summary>The card values, by tile, of the player's match in play (what a player who remembers every card
        /// knows; for tests); null when there is none.</summary>
        public int[] Cards(string playerId)
        {
            lock (gate) return matches.Values.FirstOrDefault(m => m.human == Key(playerId) && m.dealt)?.values.ToArray();
        }

        async Task Socket(HttpContext ctx)
        {
            var c = new Conn(await ctx.WebSockets.AcceptWebSocketAsync(), ctx.Connection.LocalIpAddress.ToString());
            lock (gate)
            {
                if (disposed) { c.ws.Abort(); return; }
                conns.Add(c);
            }
            Task writing = c.Write();
            c.Send(Mf + "connected", new JObject());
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
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    Guarded(() =>
                    {
                        var packet = JArray.Parse(text);
                        OnEvent(c, (string)packet[0], packet.Count > 1 ? packet[1] : null);
                    });
                }
            }
            catch (Exception) { }
            lock (gate)
            {
                conns.Remove(c);
                if (c.match != null && c.match.conn == c) { c.match.conn = null; Dropped(c.match); }
            }
            c.outbox.Writer.TryComplete();
            await writing;
            if (c.ws.State == WebSocketState.CloseReceived)
                await c.ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }

        // Runs the action later under the lock, unless the match has moved on (a new turn) since.
        void Later(Match m, int ms, Action action)
        {
            int epoch = m.epoch;
            After(ms, () => { if (!m.over && m.epoch == epoch) action(); });
        }

        void Guarded(Action action)
        {
            lock (gate)
            {
                try { if (!disposed) action(); }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] " + e); }
            }
        }

        void OnEvent(Conn c, string ev, JToken payload)
        {
            JObject d = payload as JObject ?? new JObject();
            Match m = c.match;
            switch (ev)
            {
                case Gs + "find": FindOpponent(c, d); return;
                case Mf + "join":
                case Mf + "rejoin": Join(c, d); return;
                case Mf + "chat": c.Send(Mf + "chat", new JObject { ["message"] = d["message"], ["player"] = d["player"] }); BotChat(m); return;
            }
            if (m == null || m.over) return;
            switch (ev)
            {
                case Mf + "setup":
                    m.boosters.Clear();
                    if (d["config"] is JArray config) m.boosters.AddRange(config.Select(x => (string)x).Where(x => !string.IsNullOrEmpty(x)));
                    break;
                case Mf + "ready":
                    if (m.started) break;
                    m.started = true;
                    m.gameStarted = Now;
                    c.Send(Mf + "setup", new JObject { ["player"] = m.bot, ["type"] = "booster", ["config"] = MatchData["botBoosters"].DeepClone() });
                    c.Send(Mf + "start", new JObject { ["utc"] = (double)Now, ["timer"] = new JObject() });
                    BeginTurn(m, m.human);
                    Ping(m);
                    break;
                case Mf + "reveal": Reveal(m, (int?)d["index"] ?? -1); break;
                case Mf + "next":
                    if (!m.waitingNext) break;
                    m.waitingNext = false;
                    c.Send(Mf + "resume", new JObject { ["utc"] = (double)Now, ["timer"] = new JObject() });
                    BeginTurn(m, m.turn);
                    break;
                case Mf + "use": UseBooster(m, (string)d["code"], (int?)d["index"] ?? 0); break;
                case Mf + "quit": Quit(c, m); break;
            }
        }

        void FindOpponent(Conn c, JObject d)
        {
            Player p = Find((string)d["cognitoId"]);
            if (p == null)
            {
                c.Send(Gs + "failed", new JObject { ["status"] = "ERR", ["message"] = "profile not found" });
                return;
            }
            foreach (string stale in matches.Where(kv => kv.Value.human == p.id && !kv.Value.dealt).Select(kv => kv.Key).ToList())
                matches.Remove(stale);
            int worldId = (int?)(d["properties"] as JObject)?["world"] ?? 1;
            var m = new Match
            {
                id = Guid.NewGuid().ToString(), human = p.id, bot = "id-bot-" + rnd.Next(1000, 10000),
                botName = (string)MatchData["botName"], world = World(worldId)
            };
            matches[m.id] = m;
            c.Send(Gs + "success", new JObject
            {
                ["status"] = "OK", ["message"] = "", ["gameSessionId"] = m.id, ["playerSessionId"] = "psess-" + m.id,
                ["host"] = c.host, ["port"] = Port,
                ["opponents"] = new JArray(new JObject { ["id"] = m.bot, ["name"] = m.botName, ["level"] = MatchData["botLevel"], ["facebookId"] = "" })
            });
        }

        void Join(Conn c, JObject d)
        {
            Match m;
            if (!matches.TryGetValue((string)d["gameSessionId"] ?? "", out m) || m.human != Key((string)d["playerId"]))
            {
                c.Send(Mf + "error", new JObject { ["code"] = "538", ["message"] = "game session not found", ["payload"] = new JObject { ["index"] = -1 } });
                return;
            }
            if (m.conn != null && m.conn != c) m.conn.match = null;
            m.conn = c;
            c.match = m;
            if (!m.dealt) Deal(m);
            if (!m.started) c.Send(Mf + "init", Init(m));
            else c.Send(Mf + "sync", Sync(m));
        }

        // Shuffled pairs of distinct card values of the world, one pair per two tiles of its grid.
        void Deal(Match m)
        {
            int size = (int)m.world["gridSize"], cards = (int)m.world["cards"];
            List<int> chosen = Enumerable.Range(0, cards).OrderBy(i => rnd.Next()).ToList();
            m.values = Enumerable.Range(0, size / 2).SelectMany(i => new[] { chosen[i % cards], chosen[i % cards] }).OrderBy(i => rnd.Next()).ToArray();
            m.active = Enumerable.Repeat(true, m.values.Length).ToArray();
            m.frozen = new bool[m.values.Length];
            m.botFrozen = new bool[m.values.Length];
            m.botBoosters.AddRange(MatchData["botBoosters"].Select(b => (string)b));
            foreach (string id in new[] { m.human, m.bot })
            {
                m.points[id] = 0;
                m.energy[id] = (int)MatchData["startEnergy"];
            }
            Player p = players[m.human];
            m.fee = Math.Min(p.coins, (int)m.world["entryfee"]);
            p.coins -= m.fee;
            m.turn = m.human;
            m.dealt = true;
        }

        JObject Init(Match m)
        {
            return new JObject
            {
                ["opponents"] = new JArray(new JObject { ["id"] = m.bot, ["name"] = m.botName }),
                ["board"] = new JObject { ["size"] = m.values.Length },
                ["first"] = m.turn,
                ["time"] = new JObject { ["game"] = MatchData["gameTime"], ["turn"] = MatchData["turnTime"] },
                ["energy"] = Energy(m)
            };
        }

        JArray Energy(Match m) { return new JArray(m.energy.Select(kv => new JObject { ["id"] = kv.Key, ["amount"] = kv.Value })); }
        JArray Points(Match m) { return new JArray(m.points.Select(kv => new JObject { ["id"] = kv.Key, ["amount"] = kv.Value })); }

        // Hidden tiles show value 0; revealed and taken ones their card.
        JArray Board(Match m)
        {
            return new JArray(m.values.Select((v, i) => new JObject
            {
                ["revealed"] = m.picks.Contains(i), ["active"] = m.active[i], ["value"] = m.picks.Contains(i) || !m.active[i] ? v : 0
            }));
        }

        JObject Sync(Match m)
        {
            float turnTime = (float)MatchData["turnTime"], gameTime = (float)MatchData["gameTime"];
            return new JObject
            {
                ["waiting"] = m.waitingNext, ["player"] = m.turn, ["board"] = Board(m), ["points"] = Points(m),
                ["time"] = new JObject
                {
                    ["game"] = gameTime, ["gameRemaining"] = Math.Max(0, gameTime - (Now - m.gameStarted)),
                    ["turn"] = turnTime, ["turnRemaining"] = Math.Max(0, turnTime - (Now - m.turnStarted))
                }
            };
        }

        void Send(Match m, string ev, JToken payload)
        {
            if (m.conn != null) m.conn.Send(Mf + ev, payload);
        }

        void Ping(Match m)
        {
            if (m.over) return;
            Send(m, "ping", new JObject { ["board"] = Board(m) });
            After((int)MatchData["pingMs"], () => Ping(m));
        }

        void BeginTurn(Match m, string player)
        {
            m.turn = player;
            m.picks.Clear();
            m.usedThisTurn.Clear();
            m.epoch++;
            m.turnStarted = Now;
            if (player == m.bot) Later(m, (int)MatchData["botDelayMs"], () => BotReveal(m));
            else Later(m, (int)MatchData["turnTime"] * 1000, () => Overtime(m));
        }

        static JObject CardJson(Match m, int index)
        {
            return new JObject { ["index"] = index, ["value"] = m.values[index], ["flags"] = new JArray() };
        }

        // A tile one player froze can't be picked by the other.
        bool CanPick(Match m, int index, bool forBot)
        {
            return index >= 0 && index < m.values.Length && m.active[index] && !m.picks.Contains(index) && !(forBot ? m.frozen : m.botFrozen)[index];
        }

        void Reveal(Match m, int index)
        {
            if (m.turn != m.human || m.waitingNext || !m.started || !CanPick(m, index, false))
            {
                Send(m, "error", new JObject { ["code"] = "8776", ["message"] = "card cannot be revealed", ["payload"] = new JObject { ["index"] = index } });
                return;
            }
            m.afk = 0;
            Pick(m, index);
            if (m.picks.Count == 2) EndTurn(m);
        }

        void Pick(Match m, int index)
        {
            m.picks.Add(index);
            m.interactions = true;
            if (rnd.NextDouble() < (double)MatchData["botMemory"]) m.botMemory[index] = m.values[index];
            if (m.picks.Count == 1) Send(m, "card", CardJson(m, index));
        }

        void Overtime(Match m)
        {
            if (++m.afk >= (int)MatchData["afkMax"]) Finish(m, "PLAYER-AFK-MAX", m.human, m.bot);
            else { if (m.afk == 1) WarnAfk(m); EndTurn(m); }
        }

        // Judges the picks of the turn (fewer than two when the time ran out) and passes the turn on after a miss.
        void EndTurn(Match m)
        {
            string player = m.turn, other = player == m.human && !m.botLeft ? m.bot : m.human;
            bool valid = m.picks.Count == 2 && m.values[m.picks[0]] == m.values[m.picks[1]];
            if (valid)
            {
                foreach (int i in m.picks) { m.active[i] = false; m.botMemory.Remove(i); }
                m.points[player]++;
                int max = Math.Min((int)m.world["maxEnergy"], (int)Config("gameplay.turn-based.max-player-energy"));
                m.energy[player] = Math.Min(max, m.energy[player] + EnergyGain(m, player, m.values[m.picks[0]]));
            }
            // The tiles the other player froze thaw as this player's turn ends.
            bool[] thawing = player == m.bot ? m.frozen : m.botFrozen;
            if (thawing.Any(f => f))
            {
                var thawed = new JArray(Enumerable.Range(0, thawing.Length).Where(i => thawing[i]));
                Array.Clear(thawing);
                Send(m, "booster", new JObject { ["code"] = "freeze", ["player"] = other, ["run"] = false, ["status"] = "OK", ["index"] = 0, ["data"] = thawed });
            }
            int left = m.active.Count(a => a);
            Send(m, "turn", new JObject
            {
                ["valid"] = valid,
                ["next"] = new JObject { ["player"] = valid ? player : other, ["time"] = MatchData["turnTime"] },
                ["cards"] = new JObject
                {
                    ["firstCard"] = m.picks.Count > 0 ? CardJson(m, m.picks[0]) : null,
                    ["secondCard"] = m.picks.Count > 1 ? CardJson(m, m.picks[1]) : null
                },
                ["points"] = Points(m), ["cardsLeft"] = left, ["extras"] = new JArray(), ["energy"] = Energy(m)
            });
            m.picks.Clear();
            m.epoch++;
            m.turn = valid ? player : other;
            if (left == 0)
            {
                int a = m.points[m.human], b = m.points[m.bot];
                Finish(m, "END-OF-GAME", "", a > b || m.botLeft ? m.human : a < b ? m.bot : "");
            }
            else { m.waitingNext = true; if (m.conn == null) AwaitReturn(m); }
        }

        int EnergyGain(Match m, string player, int value)
        {
            int level = player == m.human ? Math.Max(1, players[m.human].cards[(int)m.world["id"]][value].level) : 1;
            JToken[] gains = ((JArray)Config("gameplay.turn-based.energy-gain-values")).OrderBy(g => (int)g["level"]).ToArray();
            return (int)(gains.FirstOrDefault(g => (int)g["level"] == level) ?? gains.Last())["amount"];
        }

        // The first timeout warns the player: the seconds of their turns left before the match ends for them.
        void WarnAfk(Match m)
        {
            int seconds = ((int)MatchData["afkMax"] - m.afk) * (int)MatchData["turnTime"];
            Send(m, "warning", new JObject { ["type"] = "player-afk", ["value"] = seconds.ToString(), ["message"] = "You will be disconnected if you stay inactive" });
        }

        // ---- leaving: a quit ends the match at once, a lost connection after the reconnect window ----

        // The quitter loses and hears nothing back; the opponent gets the match.
        void Quit(Conn c, Match m)
        {
            m.conn = null;
            c.match = null;
            Finish(m, "PLAYER-QUIT-GAME", m.human, m.bot);
        }

        void Dropped(Match m)
        {
            m.dropped = Now;
            AwaitReturn(m);
        }

        // A player whose connection is still gone after the reconnect window has left the match.
        void AwaitReturn(Match m)
        {
            int window = (int)MatchData["reconnectTime"];
            Later(m, window * 1000, () => { if (m.conn == null && Now - m.dropped >= window) Finish(m, "PLAYER-CONNECTION-LOST", m.human, m.bot); });
        }

        /// <summary>Test and host hook: the opponent of the player's match in play leaves it. It leaves the game (a
        /// warning; the player plays on alone and wins) or its connection is lost (the match ends with no result, the
        /// entry fee back). False when there is no such match.</summary>
        public bool OpponentLeaves(string playerId, bool connectionLost)
        {
            lock (gate)
            {
                Match m = matches.Values.FirstOrDefault(x => x.human == Key(playerId) && x.dealt && !x.over && !x.botLeft);
                if (m == null) return false;
                if (!connectionLost)
                {
                    m.botLeft = true;
                    Send(m, "warning", new JObject { ["type"] = "opponent-left-game", ["value"] = "0", ["message"] = m.botName + " left the game" });
                    return true;
                }
                Send(m, "disconnect", new JObject { ["reason"] = "OPPONENT-CONNECTION-LOST" });
                m.over = true;
                matches.Remove(m.id);
                players[m.human].coins += m.fee;
                return true;
            }
        }

        /// <summary>Test hook: the opponent of the player's match in play knows every card and holds a freeze and a shuffle
        /// with the energy for both: on its next turn it freezes and takes a pair, then it shuffles.</summary>
        public void OpponentFreezesThenShuffles(string playerId)
        {
            lock (gate)
            {
                Match m = matches.Values.First(x => x.human == Key(playerId) && x.dealt && !x.over);
                m.botBoosters.Clear();
                m.botBoosters.AddRange(new[] { "freeze", "shuffle" });
                m.energy[m.bot] = 100;
                for (int i = 0; i < m.values.Length; i++) if (m.active[i]) m.botMemory[i] = m.values[i];
            }
        }

        // ---- the computer player: it remembers some of the cards it has seen ----

        // Now and then it answers a chat message with one of its chat options.
        void BotChat(Match m)
        {
            var options = (JArray)MatchData["botChat"];
            if (m != null && !m.over && !m.botLeft && rnd.NextDouble() < (double)MatchData["botChatChance"])
                Later(m, (int)MatchData["botDelayMs"], () => Send(m, "chat", new JObject { ["message"] = options[rnd.Next(options.Count)], ["player"] = m.bot }));
        }

        void BotReveal(Match m)
        {
            BotBooster(m);
            Pick(m, BotChoice(m));
            Later(m, (int)MatchData["botDelayMs"], () =>
            {
                Pick(m, BotChoice(m));
                EndTurn(m);
            });
        }

        int BotChoice(Match m)
        {
            var known = m.botMemory.Where(kv => CanPick(m, kv.Key, true)).ToList();
            if (m.picks.Count == 1)
            {
                int first = m.picks[0];
                foreach (var kv in known) if (kv.Value == m.values[first]) return kv.Key;
            }
            else
                foreach (var kv in known)
                    if (known.Any(o => o.Key != kv.Key && o.Value == kv.Value)) return kv.Key;
            List<int> free = Enumerable.Range(0, m.values.Length).Where(i => CanPick(m, i, true)).ToList();
            if (free.Count == 0) free = Enumerable.Range(0, m.values.Length).Where(i => m.active[i] && !m.picks.Contains(i)).ToList();
            List<int> unknown = free.Where(i => !m.botMemory.ContainsKey(i)).ToList();
            List<int> from = unknown.Count > 0 ? unknown : free;
            return from[rnd.Next(from.Count)];
        }

        // ---- boosters ----

        void UseBooster(Match m, string code, int index)
        {
            Player p = players[m.human];
            BoosterCount owned = p.booster.FirstOrDefault(b => b.type == code);
            JToken cost = ((JArray)Config("gameplay.turn-based.booster-energy-cost")).FirstOrDefault(c => (string)c["type"] == code);
            string error = m.turn != m.human || m.waitingNext ? "6143" : m.usedThisTurn.Contains(code) ? "6144"
                : cost == null || m.energy[m.human] < (int)cost["amount"] ? "6142" : !m.boosters.Contains(code) || owned == null || owned.amount <= 0 ? "6145" : null;
            if (error != null)
            {
                Send(m, "error", new JObject { ["code"] = error, ["message"] = "booster cannot be used", ["payload"] = new JObject { ["index"] = index } });
                return;
            }
            m.energy[m.human] -= (int)cost["amount"];
            m.usedThisTurn.Add(code);
            m.boosters.Remove(code);
            owned.amount--;
            Send(m, "booster", new JObject { ["code"] = code, ["player"] = m.human, ["run"] = true, ["status"] = "OK", ["index"] = index, ["data"] = Boost(m, m.human, code) });
        }

        // The opponent, before its picks, uses the first of its boosters its energy pays for. The player sees that it used
        // one, and what a freeze or a shuffle does to the board (not the tip's pair).
        void BotBooster(Match m)
        {
            JArray costs = (JArray)Config("gameplay.turn-based.booster-energy-cost");
            string code = m.botBoosters.FirstOrDefault(b => costs.Any(c => (string)c["type"] == b && (int)c["amount"] <= m.energy[m.bot]));
            if (code == null) return;
            m.energy[m.bot] -= (int)costs.First(c => (string)c["type"] == code)["amount"];
            m.botBoosters.Remove(code);
            JToken result = Boost(m, m.bot, code);
            Send(m, "booster", new JObject { ["code"] = code, ["player"] = m.bot, ["run"] = code != "tip", ["status"] = "OK", ["index"] = 0, ["data"] = code == "tip" ? new JArray() : result });
        }

        // A booster's effect for the one who used it: a tip shows (the opponent: teaches it) a hidden pair, a freeze keeps
        // hidden tiles from the other player until their turn ends, a shuffle moves the hidden tiles.
        JToken Boost(Match m, string player, string code)
        {
            bool bot = player == m.bot;
            List<int> hidden = Enumerable.Range(0, m.values.Length).Where(i => CanPick(m, i, bot)).ToList();
            JToken result;
            if (code == "tip")
            {
                int a = hidden.FirstOrDefault(i => hidden.Any(j => j != i && m.values[j] == m.values[i]), -1);
                result = a < 0 ? new JArray() : new JArray(a, hidden.First(j => j != a && m.values[j] == m.values[a]));
                if (bot) foreach (int i in result) m.botMemory[i] = m.values[i];
            }
            else if (code == "freeze")
            {
                List<int> chosen = hidden.OrderBy(i => rnd.Next()).Take((int)MatchData["freezeCount"]).ToList();
                foreach (int i in chosen) (bot ? m.botFrozen : m.frozen)[i] = true;
                result = new JArray(chosen);
            }
            else
            {
                List<int> to = hidden.OrderBy(i => rnd.Next()).ToList();
                int[] values = (int[])m.values.Clone();
                bool[] frozen = (bool[])m.frozen.Clone(), botFrozen = (bool[])m.botFrozen.Clone();
                var moves = new JArray();
                for (int k = 0; k < hidden.Count; k++)
                {
                    int from = hidden[k], dest = to[k];
                    values[dest] = m.values[from];
                    frozen[dest] = m.frozen[from];
                    botFrozen[dest] = m.botFrozen[from];
                    m.botMemory.Remove(from);
                    var mods = m.frozen[from] ? new JArray(new JObject { ["playerId"] = m.human, ["code"] = "freeze" }) : new JArray();
                    if (m.botFrozen[from]) mods.Add(new JObject { ["playerId"] = m.bot, ["code"] = "freeze" });
                    moves.Add(new JObject { ["source"] = from, ["destination"] = dest, ["modificators"] = mods });
                }
                m.values = values;
                m.frozen = frozen;
                m.botFrozen = botFrozen;
                result = moves;
            }
            return result;
        }

        // ---- the end: winner, xp, coins, a victory chest into a free slot, a memories puzzle ----

        void Finish(Match m, string reason, string reasonPlayer, string winner)
        {
            m.over = true;
            m.epoch++;
            matches.Remove(m.id);
            Player p = players[m.human];
            string outcome = winner == "" ? "draw" : winner == m.human ? "victory" : "defeat";
            int xp = (int)MatchData["xp"][outcome];
            var progression = new JObject
            {
                ["xp"] = xp, ["level"] = AddXp(p, xp),
                ["xps"] = new JArray(new JObject { ["name"] = outcome, ["value"] = xp }),
                ["box"] = new JArray(), ["coin"] = 0, ["coins"] = new JArray(), ["diamond"] = 0, ["puzzle"] = 0
            };
            if (outcome == "draw") p.coins += m.fee;
            else progression["coins"] = new JArray(new JObject { ["type"] = "coins", ["name"] = "entry-fee", ["value"] = -m.fee });
            if (outcome == "victory")
            {
                p.victory++;
                p.mmr += 10;
                int prize = 2 * (int)m.world["entryfee"];
                p.coins += prize;
                progression["coin"] = prize;
                ((JArray)progression["coins"]).Add(new JObject { ["type"] = "coins", ["name"] = "victory", ["value"] = prize });
                if (p.box.slots.Count < SlotCount)
                {
                    Box chest = NewBox(p, "victory", (JObject)MatchData["victoryChest"]);
                    p.box.slots.Add(chest);
                    ((JArray)progression["box"]).Add(JObject.FromObject(chest));
                }
                if (p.box.memories.puzzles < (int)Config("lobby.memories-box.puzzle-goal"))
                {
                    p.box.memories.puzzles++;
                    progression["puzzle"] = 1;
                }
            }
            else if (outcome == "draw") p.draw++;
            else { p.defeat++; p.mmr = Math.Max(0, p.mmr - 10); }
            // The summary's ad bonus is a share of these victory coins (AdRewards).
            Ads(p).matchCoins = (int)progression["coin"];
            Send(m, "finish", new JObject
            {
                ["reason"] = reason, ["reasonPlayer"] = reasonPlayer, ["points"] = Points(m), ["winner"] = winner,
                ["interactions"] = m.interactions, ["progression"] = progression
            });
        }
    }
}
