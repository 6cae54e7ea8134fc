using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // WelcomeScene's shop and card upgrade, for a player back after the tutorial; a fresh data folder each.
    [Collection("engine")]
    public class ShopTests : Play
    {
        [Fact]
        public void BuyingCoinsWithDiamondsPaysAndShowsTheNewTotals()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                Assert.True(Player.Tap(stage, "Pile of coins"));
                Player.Click(stage, "BuyButton");
                stage.Run(3f);
                Assert.Equal("800", Player.Text(stage, "coins"));
                Assert.Equal("40", Player.Text(stage, "diamonds"));
                Assert.Equal(800, (int)Player.Profile(stage, id)["coins"]);
            }
        }

        [Fact]
        public void AStorePurchaseAnswersUnpaidAndGivesNothing()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                Assert.True(Player.Tap(stage, "Handful of diamonds"));
                stage.Run(3f);
                Assert.Equal(50, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("50", Player.Text(stage, "diamonds"));
            }
        }

        [Fact]
        public void WithTooFewDiamondsTheShopSendsToTheDiamondsOffer()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(Player.Tap(stage, "Chest of coins"));
                    Player.Click(stage, "BuyButton");
                    stage.Run(3f);
                }
                Assert.Equal("NOT ENOUGH DIAMONDS", Player.Text(stage, "TitleText"));
                JObject profile = Player.Profile(stage, id);
                Assert.Equal(20, (int)profile["diamonds"]);
                Assert.Equal(1500, (int)profile["coins"]);
            }
        }

        [Fact]
        public void ACardWithEnoughCopiesIsUpgradedForCoins()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage, key =>
                {
                    for (int i = 0; i < 2; i++) Player.Post(stage, "shop/" + key + "/purchase/card_w1_0/1");
                    foreach (JObject gift in Player.Get(stage, key + "/gifts-history")["data"]) Player.Delete(stage, key + "/gifts-history/" + gift["uuid"]);
                });
                CollectionDeckCard card = UnityEngine.Object.FindObjectsOfType<CollectionDeckCard>().First(c => Field<WorldsResponse>(c, "world").id == 1 && Field<CardStatus>(c, "cardStatus").value == 0);
                card.DisplayPopup();
                stage.Run(1f);
                Assert.Equal("UPGRADE 50", Player.Text(stage, "buttonText", "UPGRADE"));
                stage.Call("CardCollectionPopup.UpgradeCard", new string[0]);
                stage.Run(3f);
                JObject profile = Player.Profile(stage, id);
                Assert.Equal(2, (int)profile["world"][0]["cards"][0]["level"]);
                Assert.Equal("405", Player.Text(stage, "coins"));
                Assert.Equal("UPGRADE 150", Player.Text(stage, "buttonText", "UPGRADE"));
            }
        }
    }

    // A player back after the tutorial and a first match (both tutorial parts done): WelcomeTests.ReturningPlayer, named
    // Shopper, with the booster tutorial done too; in WelcomeScene.
    static class Player
    {
        static readonly HttpClient http = new HttpClient();

        public static string Back(Stage stage, Action<string> before = null)
        {
            string key = (string)WelcomeTests.ReturningPlayer(stage, "Shopper", id =>
            {
                Post(stage, id + "/tutorial/booster/complete");
                before?.Invoke(id);
            })["id"];
            stage.Run(1f);
            return key;
        }

        public static JObject Profile(Stage stage, string key) { return (JObject)Get(stage, "profile/" + key)["data"]; }

        public static JObject Post(Stage stage, string route, JObject body = null)
        {
            var content = new StringContent(body == null ? "" : body.ToString(), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(Url(stage, route), content).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Get(Stage stage, string route) { return JObject.Parse(http.GetStringAsync(Url(stage, route)).Result); }

        public static void Delete(Stage stage, string route) { http.DeleteAsync(Url(stage, route)).Wait(); }

        static string Url(Stage stage, string route) { return "http://127.0.0.1:" + stage.Server.Port + "/" + Application.version + "/gs/0.1/" + route; }

        /// <summary>The text on screen under that name (the one starting so, when given).</summary>
        public static string Text(Stage stage, string name, string start = "")
        {
            return stage.Texts().FirstOrDefault(t => t.Key == name && t.Value.StartsWith(start)).Value;
        }

        public static void Click(Stage stage, string name)
        {
            Assert.True(stage.Click(name), name);
            stage.Run(0.1f);
        }

        /// <summary>A tap on a text on screen: the Button it lies on takes it, as Unity's event system passes a click up.</summary>
        public static bool Tap(Stage stage, string text)
        {
            TMPro.TMP_Text shown = UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().FirstOrDefault(t => t.text.Trim() == text);
            for (Transform t = shown == null ? null : shown.transform; t != null; t = t.parent)
            {
                UnityEngine.UI.Button button = t.GetComponent<UnityEngine.UI.Button>();
                if (button == null) continue;
                button.onClick.Invoke();
                stage.Run(1f);
                return true;
            }
            return false;
        }

        /// <summary>Time passes (for the server and for the game's clock, which follows the server's).</summary>
        public static void Later(int seconds)
        {
            GameServer.Server.ClockSkew += seconds;
            TimeHelper.SyncTimeStampWithServer(TimeHelper.GetCurrentUtcTimeStamp(true) + GameServer.Server.ClockSkew);
        }
    }
}
