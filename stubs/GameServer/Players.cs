// Stand-in for the game's backend, players part: profiles, currencies, cards, gift boxes, shop, leaderboard and friends,
// kept in memory and shaped as the client's response classes (ProfileDataResult, GiftBox, Gift, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class Player
    {
        [JsonIgnore] public string id;
        public string name, avatar = "", facebookID = "";
        public int xp, mmr = 1000, level = 1, coins, diamonds;
        public Boxes box = new Boxes();
        public string size, deck = "", tier;
        public List<BoosterCount> booster = new List<BoosterCount>();
        public Shop shop = new Shop();
        public JToken chat;
        public Tutorial tutorial = new Tutorial();
        public int victory, draw, defeat;
        public Vote vote = new Vote();
        public bool noInterstitialAds;
        [JsonIgnore] public bool facebookRewarded;
        [JsonIgnore] public Dictionary<int, Card[]> cards = new Dictionary<int, Card[]>();
        [JsonIgnore] public List<JObject> history = new List<JObject>();
    }

    sealed class Boxes { public List<Box> slots = new List<Box>(); public Memories memories = new Memories(); public Daily daily = new Daily(); }
    sealed class Box { public string id; public int index; public string type; public int timer, date; public Content content; public int speedUp; }
    sealed class Content { public Amounts amounts = new Amounts(); public string forTier = ""; }
    sealed class Amounts { public CardAmounts cards = new CardAmounts(); public int coins, other, boosters; }
    sealed class CardAmounts { public int duplicate, unique; }
    sealed class Memories { public int puzzles, availableFrom; }
    sealed class Daily { public int availableFrom; }
    sealed class Card { public int value, level, quantity; }
    sealed class BoosterCount { public int amount; public string type; }
    sealed class Shop { public List<Order> limitedOrders = new List<Order>(); }
    sealed class Order { public string id; public int amount; }
    sealed class Tutorial { public bool main, booster; }
    sealed class Vote { public string status; public int count; }

    public sealed partial class Server
    {
        const int SlotCount = 4;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();

        // The client turns ':' of an identity id into '-' in some places and not in others.
        static string Key(string id) { return (id ?? "").Replace(':', '-'); }

        Player Find(string id)
        {
            Player p;
            return players.TryGetValue(Key(id), out p) ? p : null;
        }

        JToken WithPlayer(string id, Func<Player, JToken> action)
        {
            Player p = Find(id);
            return p == null ? Err("404", "profile not found") : action(p);
        }

        IEnumerable<JObject> Worlds { get { return data["worlds"].Cast<JObject>().OrderBy(w => (int)w["id"]); } }

        JObject World(int id) { return Worlds.FirstOrDefault(w => (int)w["id"] == id) ?? Worlds.First(); }

        // ---- profiles ----

        JToken GetProfile(string id)
        {
            Player p = Find(id);
            // An unknown player is an ERR body in a plain 200 answer: the client's success path reads it and sends
            // the player on to the tutorial, while its failure path would stop the boot.
            return p != null ? Ok(Profile(p)) : Err("404", "profile not found");
        }

        JToken CreateProfile(string id, string name)
        {
            if (string.IsNullOrEmpty(id)) return Err("400", "id missing");
            if (name == null || name.Length > 12 || !Regex.IsMatch(name, "^[A-Za-z0-9]+$")) return Err("400", "name must be alphanumeric");
            Player p = Find(id);
            if (p == null)
            {
                JObject start = (JObject)data["newPlayer"];
                p = new Player
                {
                    id = Key(id), name = name, coins = (int)start["coins"], diamonds = (int)start["diamonds"],
                    tier = (string)start["tier"], size = (string)start["size"], chat = start["chat"].DeepClone()
                };
                foreach (JProperty b in start["boosters"]) p.booster.Add(new BoosterCount { type = b.Name, amount = (int)b.Value });
                foreach (JObject w in Worlds)
                {
                    int wid = (int)w["id"];
                    p.cards[wid] = Enumerable.Range(0, (int)w["cards"]).Select(i => new Card { value = i }).ToArray();
                    if (wid == Worlds.First().Value<int>("id"))
                        foreach (Card c in p.cards[wid]) { c.level = 1; c.quantity = 1; }
                }
                p.box.daily.availableFrom = Now;
                p.box.memories.availableFrom = Now;
                p.box.slots.Add(NewBox(p, "tutorial", (JObject)start["tutorialBox"]));
                players[p.id] = p;
            }
            return Ok(Profile(p));
        }

        // The players data.json holds (the local Facebook user's friends who play), there from the server's start.
        void CreateDataPlayers()
        {
            foreach (JObject d in data["players"])
            {
                CreateProfile((string)d["id"], (string)d["name"]);
                Player p = Find((string)d["id"]);
                p.level = (int)d["level"];
                p.xp = p.level > 1 ? ToXp(p.level - 1) : 0;
                p.facebookID = (string)d["facebookId"];
            }
        }

        // The profile as ProfileDataResult: the player's fields, the worlds reached so far (each with the cards
        // still to collect) and the world data as attachments.
        JObject Profile(Player p)
        {
            JObject o = JObject.FromObject(p);
            var worlds = new JArray();
            foreach (JObject w in Worlds)
            {
                int wid = (int)w["id"];
                int[] missing = p.cards[wid].Where(c => c.level == 0).Select(c => c.value).ToArray();
                worlds.Add(new JObject
                {
                    ["id"] = wid, ["active"] = missing.Length == 0, ["requiredLevel"] = w["requiredLevel"], ["gridSize"] = w["gridSize"],
                    ["requiredCards"] = new JArray(missing), ["cards"] = JArray.FromObject(p.cards[wid].Where(c => c.level > 0))
                });
                if (missing.Length > 0) break;
            }
            o["world"] = worlds;
            o["attachments"] = new JObject { ["worlds"] = data["worlds"].DeepClone() };
            return o;
        }

        JToken FacebookProfile(string fbId, ref int status)
        {
            Player p = players.Values.FirstOrDefault(x => x.facebookID == fbId && fbId != "");
            if (p != null) return Ok(new JObject { ["id"] = p.id });
            status = 404;
            return Err("404", "no profile for this facebook id");
        }

        JToken ConnectFacebook(Player p, string fbId)
        {
            Player other = players.Values.FirstOrDefault(x => x != p && x.facebookID == fbId);
            var profiles = new JArray(Summary(p));
            if (other != null) profiles.Add(Summary(other));
            else if (p.facebookID != fbId)
            {
                if (!p.facebookRewarded) p.diamonds += (int)Config("lobby.facebook.diamonds_reward");
                p.facebookRewarded = true;
                p.facebookID = fbId;
            }
            return Ok(new JObject { ["status"] = other == null ? "CONNECTED" : "CONFLICT", ["profiles"] = profiles });
        }

        // The players whose Facebook users are friends of this player's (data.json's facebookFriends, either way round).
        JToken Friends(Player p)
        {
            var graph = (JObject)data["facebookFriends"];
            Func<string, string, bool> knows = (a, b) => graph[a] != null && graph[a].Values<string>().Contains(b);
            return Ok(new JArray(players.Values.Where(f => f != p && f.facebookID != "" && p.facebookID != "" && (knows(p.facebookID, f.facebookID) || knows(f.facebookID, p.facebookID)))
                .Select(f => new JObject { ["cognitoId"] = f.id, ["name"] = f.name, ["level"] = f.level, ["icon"] = int.TryParse(f.avatar, out int icon) ? icon : 0 })));
        }

        static JObject Summary(Player p)
        {
            return new JObject { ["id"] = p.id, ["name"] = p.name, ["level"] = p.level, ["xp"] = p.xp };
        }

        JToken SetProperties(Player p, JObject json)
        {
            if (json["name"] != null) p.name = (string)json["name"];
            if (json["facebookId"] != null) p.facebookID = (string)json["facebookId"];
            return Ok(new JObject { ["id"] = p.id, ["name"] = p.name, ["level"] = p.level });
        }

        JToken CompleteTutorial(Player p, string part)
        {
            if (part == "main" && !p.tutorial.main)
            {
                p.tutorial.main = true;
                AddXp(p, (int)Config("progression.xp.tutorial"));
            }
            else if (part == "booster") p.tutorial.booster = true;
            return Ok(JObject.FromObject(p.tutorial));
        }

        // ---- levels ----

        int ToXp(int level)
        {
            JObject last = null;
            foreach (JObject l in data["levels"])
            {
                if ((int)l["id"] == level) return (int)l["toXp"];
                if (last == null || (int)l["id"] > (int)last["id"]) last = l;
            }
            return (int)last["toXp"] + (int)last["forwardStep"] * (level - (int)last["id"]);
        }

        // Adds xp and returns the new level when it went up, else 0.
        int AddXp(Player p, int amount)
        {
            int before = p.level;
            p.xp += amount;
            while (p.xp >= ToXp(p.level)) p.level++;
            return p.level > before ? p.level : 0;
        }

        // ---- gifts ----

        static JObject Gift(string type, string value, int amount, int world = 0)
        {
            var g = new JObject { ["type"] = type, ["value"] = value, ["amount"] = amount };
            if (world > 0) g["world"] = world.ToString();
            return g;
        }

        // The lowest world whose cards are not all collected; it is the one whose cards are on offer.
        int LowestLocked(Player p)
        {
            foreach (JObject w in Worlds)
                if (p.cards[(int)w["id"]].Any(c => c.level == 0)) return (int)w["id"];
            return 0;
        }

        List<JObject> RandomCards(Player p, int unique, int duplicate)
        {
            var gifts = new List<JObject>();
            int locked = LowestLocked(p);
            List<Card> fresh = locked == 0 ? new List<Card>() : p.cards[locked].Where(c => c.level == 0).OrderBy(c => rnd.Next()).ToList();
            for (int i = 0; i < unique; i++)
            {
                if (fresh.Count == 0) { duplicate++; continue; }
                gifts.Add(Gift("cards", fresh[0].value.ToString(), 1, locked));
                fresh.RemoveAt(0);
            }
            var owned = p.cards.SelectMany(kv => kv.Value.Where(c => c.level > 0).Select(c => Tuple.Create(kv.Key, c.value))).ToList();
            for (int i = 0; i < duplicate && owned.Count > 0; i++)
            {
                var pick = owned[rnd.Next(owned.Count)];
                gifts.Add(Gift("cards", pick.Item2.ToString(), 1, pick.Item1));
            }
            return gifts;
        }

        string RandomBooster() { return new[] { "tip", "freeze", "shuffle" }[rnd.Next(3)]; }

        List<JObject> ContentGifts(Player p, Content c)
        {
            var gifts = new List<JObject>();
            if (c.amounts.coins > 0) gifts.Add(Gift("coins", c.amounts.coins.ToString(), c.amounts.coins));
            if (c.amounts.other > 0) gifts.Add(Gift("diamonds", c.amounts.other.ToString(), c.amounts.other));
            gifts.AddRange(RandomCards(p, c.amounts.cards.unique, c.amounts.cards.duplicate));
            for (int i = 0; i < c.amounts.boosters; i++) gifts.Add(Gift("booster", RandomBooster(), 1));
            return gifts;
        }

        void Grant(Player p, IEnumerable<JObject> gifts)
        {
            foreach (JObject g in gifts)
            {
                int amount = (int)g["amount"];
                switch ((string)g["type"])
                {
                    case "coins": p.coins += amount; break;
                    case "diamonds": p.diamonds += amount; break;
                    case "booster":
                        BoosterCount b = p.booster.FirstOrDefault(x => x.type == (string)g["value"]);
                        if (b == null) p.booster.Add(b = new BoosterCount { type = (string)g["value"] });
                        b.amount += amount;
                        break;
                    case "cards":
                        Card c = p.cards[int.Parse((string)g["world"])][int.Parse((string)g["value"])];
                        c.quantity += amount;
                        if (c.level == 0) c.level = 1;
                        break;
                }
            }
        }

        string Record(Player p, string origin, string itemId, List<JObject> gifts)
        {
            string uuid = Guid.NewGuid().ToString();
            p.history.Add(new JObject
            {
                ["uuid"] = uuid, ["gifts"] = new JArray(gifts), ["origin"] = origin,
                ["parameters"] = new JObject { ["ID"] = itemId }, ["profileId"] = p.id
            });
            return uuid;
        }

        JObject Opened(Player p, List<JObject> gifts, string uuid, string type)
        {
            return Ok(new JObject
            {
                ["gifts"] = new JArray(gifts), ["profile"] = Profile(p), ["box"] = JObject.FromObject(p.box),
                ["historyUuid"] = uuid, ["type"] = type
            });
        }

        // ---- gift boxes ----

        Box NewBox(Player p, string type, JObject spec)
        {
            int index = Enumerable.Range(0, SlotCount).FirstOrDefault(i => p.box.slots.All(b => b.index != i));
            var content = new Content { forTier = p.tier };
            content.amounts.coins = (int)spec["coins"];
            content.amounts.boosters = (int)spec["boosters"];
            content.amounts.cards.unique = (int)spec["unique"];
            content.amounts.cards.duplicate = (int)spec["duplicate"];
            return new Box { id = type + "-" + Guid.NewGuid().ToString("N").Substring(0, 8), index = index, type = type, timer = (int)spec["timer"], content = content };
        }

        /// <summary>Test hook: the player gets the victory chest a won match gives, when a slot is free.</summary>
        public void GiveVictoryChest(string playerId)
        {
            lock (gate)
            {
                Player p = Find(playerId);
                if (p != null && p.box.slots.Count < SlotCount) p.box.slots.Add(NewBox(p, "victory", (JObject)MatchData["victoryChest"]));
            }
        }

        /// <summary>Test hook: the player has the puzzles of the memories box's goal, as won matches give them.</summary>
        public void GiveMemoriesPuzzles(string playerId)
        {
            lock (gate) Find(playerId).box.memories.puzzles = (int)Config("lobby.memories-box.puzzle-goal");
        }

        JToken UnlockBox(Player p, string boxId)
        {
            Box box = p.box.slots.FirstOrDefault(b => b.id == boxId);
            if (box == null) return Err("404", "gift box not found");
            if (p.box.slots.Any(b => b != box && b.date > Now)) return Err("409", "another gift box is unlocking");
            JObject ads = (JObject)Config("ads.monetization");
            if (box.date == 0) box.date = Now + box.timer;
            // Asked again while it unlocks (the client does so after a watched ad): the speed-up of ads.monetization.
            else if (box.date > Now && box.speedUp < (int)ads["standardGiftBoxSpeedUpLimit"])
            {
                box.date -= Math.Min(box.date - Now, Math.Max((int)ads["standardGiftBoxMinimumSpeedUpTimeInSec"], (box.date - Now) * (int)ads["standardGiftBoxTimePercentageSpeedUp"] / 100));
                box.speedUp++;
            }
            // The client counts down from its own clock by the answer's timer: the seconds left.
            JObject answer = JObject.FromObject(box);
            answer["timer"] = Math.Max(0, box.date - Now);
            return Ok(answer);
        }

        JToken OpenBox(Player p, string boxId, bool payDiamonds)
        {
            Box box = p.box.slots.FirstOrDefault(b => b.id == boxId);
            if (box == null) return Err("404", "gift box not found");
            int left = box.timer == 0 ? 0 : box.date == 0 ? box.timer : Math.Max(0, box.date - Now);
            if (payDiamonds)
            {
                int cost = (int)Math.Ceiling(left / (double)(int)Config("lobby.chest-unlock-time-to-cost-ratio"));
                if (p.diamonds < cost) return Err("402", "not enough diamonds");
                p.diamonds -= cost;
            }
            else if (left > 2) return Err("403", "gift box is still locked");
            p.box.slots.Remove(box);
            List<JObject> gifts = ContentGifts(p, box.content);
            Grant(p, gifts);
            string uuid = Record(p, "slot", box.id, gifts);
            // A watched ad may add one gift to an opened victory chest (AdRewards).
            if (box.type == "victory") Ads(p).openedChests.Add(uuid);
            return Opened(p, gifts, uuid, box.type);
        }

        JToken OpenDaily(Player p)
        {
            if (p.box.daily.availableFrom > Now) return Err("403", "daily box not ready");
            JObject spec = (JObject)data["dailyBox"];
            var gifts = new List<JObject> { Gift("coins", (string)spec["coins"], (int)spec["coins"]), Gift("diamonds", (string)spec["diamonds"], (int)spec["diamonds"]) };
            Grant(p, gifts);
            p.box.daily.availableFrom = Now + (int)spec["cooldown"];
            return Opened(p, gifts, Record(p, "daily", "daily", gifts), "daily");
        }

        JToken OpenMemories(Player p)
        {
            if (p.box.memories.availableFrom > Now || p.box.memories.puzzles < (int)Config("lobby.memories-box.puzzle-goal"))
                return Err("403", "memories box not ready");
            JObject spec = (JObject)data["memoriesBox"];
            var gifts = new List<JObject> { Gift("coins", (string)spec["coins"], (int)spec["coins"]), Gift("diamonds", (string)spec["diamonds"], (int)spec["diamonds"]) };
            gifts.AddRange(RandomCards(p, (int)spec["unique"], (int)spec["duplicate"]));
            Grant(p, gifts);
            p.box.memories.puzzles = 0;
            p.box.memories.availableFrom = Now + (int)spec["cooldown"];
            return Opened(p, gifts, Record(p, "memory", "memory", gifts), "memory");
        }

        // ---- shop ----

        // The shop segments of the data file, with the CARDS segment holding one item per card of every world.
        JArray ShopItems()
        {
            var segments = (JArray)data["shop"].DeepClone();
            JObject spec = (JObject)data["cardsSegment"];
            JArray cards = (JArray)segments.First(s => (string)s["name"] == "CARDS")["items"];
            int price = (int)((JArray)Config("shop.cards.prices-per-ownership")).First(c => (string)c["type"] == "unique")["price"];
            foreach (JObject w in Worlds)
                for (int i = 0; i < (int)w["cards"]; i++)
                    cards.Add(new JObject
                    {
                        ["id"] = "card_w" + w["id"] + "_" + i, ["title"] = spec["title"], ["titleKey"] = spec["titleKey"],
                        ["imageID"] = "w" + w["id"] + "-" + i, ["type"] = "cards", ["quantity"] = 1, ["price"] = price,
                        ["currency"] = spec["currency"], ["limit"] = -1, ["settings"] = new JObject { ["giftboxType"] = "", ["index"] = i, ["world"] = w["id"] }
                    });
            return segments;
        }

        int CardPrice(Card card, int quantity)
        {
            if (card.level == 0)
                return (int)((JArray)Config("shop.cards.prices-per-ownership")).First(c => (string)c["type"] == "unique")["price"] * quantity;
            JToken[] table = ((JArray)Config("shop.cards.prices-per-ownership-for-duplicates")).OrderBy(c => (int)c["number"]).ToArray();
            return (int)(table.FirstOrDefault(c => (int)c["number"] == card.quantity) ?? table.Last())["price"];
        }

        JToken Purchase(Player p, string itemId, int quantity)
        {
            JObject item = ShopItems().SelectMany(s => s["items"]).Cast<JObject>().FirstOrDefault(i => (string)i["id"] == itemId);
            if (item == null) return Err("404", "no such item");
            string type = (string)item["type"], currency = (string)item["currency"];
            if (currency == "iap") return Err("402", "this item is bought through the store");
            if (quantity <= 0) quantity = (int)item["quantity"];
            Order order = p.shop.limitedOrders.FirstOrDefault(o => o.id == itemId);
            if ((int)item["limit"] > 0 && order != null && order.amount >= (int)item["limit"]) return Err("410", "item limit reached");
            var gifts = new List<JObject>();
            int price = (int)item["price"];
            if (type == "cards")
            {
                int world = (int)item["settings"]["world"], index = (int)item["settings"]["index"];
                price = CardPrice(p.cards[world][index], quantity);
                gifts.Add(Gift("cards", index.ToString(), quantity, world));
            }
            else if ((gifts = ItemGifts(p, item, quantity)) == null) return Err("400", "item type not sold here");
            if (currency == "coins" ? p.coins < price : p.diamonds < price) return Err("402", "not enough " + currency);
            if (currency == "coins") p.coins -= price; else p.diamonds -= price;
            if (order == null) p.shop.limitedOrders.Add(order = new Order { id = itemId });
            order.amount++;
            Grant(p, gifts);
            string uuid = Record(p, "shop", itemId, gifts);
            return Ok(new JObject { ["gifts"] = new JArray(gifts), ["profile"] = Profile(p), ["historyUuid"] = uuid });
        }

        // What an item other than a card gives: coins, diamonds, a booster or a chest's rewards; null for another type.
        List<JObject> ItemGifts(Player p, JObject item, int quantity)
        {
            var gifts = new List<JObject>();
            string type = (string)item["type"];
            if (type == "coins" || type == "diamonds") gifts.Add(Gift(type, quantity.ToString(), quantity));
            else if (type.StartsWith("booster_")) gifts.Add(Gift("booster", type.Substring(8), quantity));
            else if (type.StartsWith("giftbox"))
                foreach (JObject reward in item["description"]["rewards"])
                {
                    int n = int.Parse(((string)reward["value"]).TrimStart('x'));
                    string rt = (string)reward["type"];
                    if (rt == "cards") gifts.AddRange(RandomCards(p, 0, n));
                    else if (rt == "booster") for (int i = 0; i < n; i++) gifts.Add(Gift("booster", RandomBooster(), 1));
                    else gifts.Add(Gift(rt, n.ToString(), n));
                }
            else return null;
            return gifts;
        }

        JToken UpgradeCard(Player p, int world, int value)
        {
            Card[] cards;
            if (!p.cards.TryGetValue(world, out cards) || value < 0 || value >= cards.Length) return Err("404", "no such card");
            Card card = cards[value];
            JToken next = data["cardUpgrades"].FirstOrDefault(u => (int)u["level"] == card.level + 1);
            if (card.level == 0 || next == null) return Err("409", "card cannot be upgraded");
            if (card.quantity < (int)next["requiredQuantity"]) return Err("409", "not enough cards");
            if (p.coins < (int)next["cost"]) return Err("402", "not enough coins");
            p.coins -= (int)next["cost"];
            card.level++;
            return Ok(JObject.FromObject(card));
        }

        JToken Leaderboard(string id)
        {
            Player me = Find(id);
            if (me == null) return new JObject { ["status"] = "ERR", ["utc"] = Now };
            List<Player> ranked = players.Values.OrderByDescending(p => p.victory).ThenBy(p => p.name).ToList();
            var list = new JArray(ranked.Take(50).Select(p => new JObject { ["victory"] = p.victory, ["id"] = p.id, ["name"] = p.name, ["achievements"] = 0 }));
            return Ok(new JObject { ["list"] = list, ["position"] = ranked.IndexOf(me) + 1 });
        }
    }
}
