// Stand-in for the game's backend, ad rewards part: what a watched rewarded ad grants (free coins or diamonds, a free
// duplicate card, an extra gift for an opened victory chest, the summary's coin bonus), from the "adRewards" data and
// the configs, answered as OpenBoxResult (gifts, profile, box, historyUuid, type). Kept in memory per player.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        sealed class AdState
        {
            public Dictionary<string, int> lastWatched = new Dictionary<string, int>();
            public HashSet<string> openedChests = new HashSet<string>();
            public int matchCoins;
        }

        readonly Dictionary<string, AdState> adStates = new Dictionary<string, AdState>();

        AdState Ads(Player p)
        {
            AdState s;
            if (!adStates.TryGetValue(p.id, out s)) adStates[p.id] = s = new AdState();
            return s;
        }

        // POST profile/{id}/ad-reward/{reward}, body {itemId, quantity} for a card, {historyUuid} for a chest's gift.
        JToken AdReward(Player p, string reward, JObject json)
        {
            AdState state = Ads(p);
            JObject spec = (JObject)data["adRewards"];
            var gifts = new List<JObject>();
            string itemId = reward;
            if (reward == "coins" || reward == "diamonds")
            {
                // The free currencies wait out the shop's cooldown between two ads.
                int last;
                if (state.lastWatched.TryGetValue(reward, out last) && last + (int)Config("lobby.diamonds-for-ad.cooldown") > Now)
                    return Err("429", "free " + reward + " not ready");
                state.lastWatched[reward] = Now;
                gifts.Add(Gift(reward, (string)spec[reward], (int)spec[reward]));
            }
            else if (reward == "card")
            {
                // A card the player holds, where the duplicates price table offers it for an ad.
                itemId = (string)json["itemId"];
                int quantity = (int?)json["quantity"] ?? 0;
                JObject item = ShopItems().SelectMany(s => s["items"]).Cast<JObject>().FirstOrDefault(i => (string)i["id"] == itemId && (string)i["type"] == "cards");
                if (item == null || quantity <= 0) return Err("404", "no such card");
                int world = (int)item["settings"]["world"], index = (int)item["settings"]["index"];
                Card card = p.cards[world][index];
                JToken price = ((JArray)Config("shop.cards.prices-per-ownership-for-duplicates")).FirstOrDefault(c => (int)c["number"] == card.quantity);
                if (card.level == 0 || price == null || !(bool)price["ads"]) return Err("403", "no free card for this card");
                gifts.Add(Gift("cards", index.ToString(), quantity, world));
            }
            else if (reward == "additional-gift")
            {
                // One extra gift for each victory chest opened.
                itemId = (string)json["historyUuid"] ?? "";
                if (!state.openedChests.Remove(itemId)) return Err("403", "no chest for an extra gift");
                JObject g = (JObject)spec["additionalGift"];
                var content = new Content();
                content.amounts.coins = (int)g["coins"];
                content.amounts.boosters = (int)g["boosters"];
                content.amounts.cards.unique = (int)g["unique"];
                content.amounts.cards.duplicate = (int)g["duplicate"];
                gifts.AddRange(ContentGifts(p, content));
            }
            else if (reward == "summary-bonus")
            {
                // The share of ads.monetization of the last match's victory coins, once.
                int bonus = state.matchCoins * (int)Config("ads.monetization")["percentageBonusOnSummaryScreen"] / 100;
                state.matchCoins = 0;
                if (bonus <= 0) return Err("403", "no match bonus");
                gifts.Add(Gift("coins", bonus.ToString(), bonus));
            }
            else return Err("404", "no such ad reward");
            Grant(p, gifts);
            return Opened(p, gifts, Record(p, "ads", itemId, gifts), reward);
        }
    }
}
