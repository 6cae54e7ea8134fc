/*
 * Buys coin offers with diamonds in the welcome screen's shop for a player back from the tutorial,
 * then checks the header texts and the server profile; each test owns its Stage.
 */
using System.IO;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // WelcomeScene's shop, for a player back after the tutorial; a fresh data folder each.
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
                // The second of two buys of Chest of coins finds too few diamonds and opens the
                // diamonds offer, whose TitleText is read after the loop.
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(Player.Tap(stage, "Chest of coins"));
                    Player.Click(stage, "BuyButton");
                    stage.Run(3f);
                }
                Assert.Equal("NOT ENOUGH DIAMONDS", Player.Text(stage, "TitleText"));
                // The profile shows the totals the server kept after both attempts.
                JObject profile = Player.Profile(stage, id);
                Assert.Equal(20, (int)profile["diamonds"]);
                Assert.Equal(1500, (int)profile["coins"]);
            }
        }
    }
}
