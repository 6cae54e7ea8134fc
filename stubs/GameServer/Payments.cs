// Stand-in for the game's backend, store payments part: checks the store receipt the client sends after a purchase (one
// from the store stand-in, with a transaction id not seen before, for a product sold through the store: the shop's
// "iap" items and data.json's storeProducts) and grants that product's item; a receipt seen before answers 19001. Any
// store purchase removes the player's interstitial ads (the remove-ads product grants nothing else).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        readonly HashSet<string> transactions = new HashSet<string>();

        JToken ProcessPayment(Player p, JObject json)
        {
            JObject receipt = JObject.Parse((string)json["receipt"] ?? "{}");
            string transaction = (string)receipt["TransactionID"];
            if ((string)receipt["Store"] != "StandInStore" || string.IsNullOrEmpty(transaction)) return Err("400", "receipt of an unknown store");
            string productId = (string)JObject.Parse((string)receipt["Payload"] ?? "{}")["productId"];
            JObject item = ShopItems().SelectMany(s => s["items"]).Concat(data["storeProducts"]).Cast<JObject>()
                .FirstOrDefault(i => (string)i["id"] == productId && (string)i["currency"] == "iap");
            if (item == null) return Err("404", "no such store product");
            if (!transactions.Add(transaction)) return Err("19001", "transaction already processed");
            List<JObject> gifts = ItemGifts(p, item, (int)item["quantity"]);
            Order order = p.shop.limitedOrders.FirstOrDefault(o => o.id == productId);
            if (order == null) p.shop.limitedOrders.Add(order = new Order { id = productId });
            order.amount++;
            Grant(p, gifts);
            p.noInterstitialAds = true;
            return Ok(new JObject { ["gifts"] = new JArray(gifts), ["historyUuid"] = Record(p, "shop", productId, gifts) });
        }
    }
}
