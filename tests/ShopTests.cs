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
}
