/*
 * Three rewarded-ad flows on a player made through the server's routes: the shop's free-diamonds
 * segment, a duplicate card offer and the match summary's bonus. Each taps the ad control and runs
 * seconds of frames for the server's answer, then checks both the screen and the profile the
 * server holds.
 */
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Rewarded ads grant their rewards through the server's ad reward request, and the game shows them; a fresh data
    // folder each.
    [Collection("engine")]
    public class AdRewardTests : Play
    {
        [Fact]
        public void FreeDiamondsFromTheShopsAdSegmentThenItsCooldown()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                stage.Command("call BottomPanelScript.Swap 0");
                Assert.Equal("Get Free Diamonds!", Player.Text(stage, "getFreeDiamondsText"));
                // Tap finds the text, walks up to the Button above it and invokes onClick; it
                // gives false when no such text is on screen.
                Assert.True(Player.Tap(stage, "Watch AD"));
                stage.Run(2f);
                Assert.Equal("55", Player.Text(stage, "diamonds"));
                Assert.Equal(55, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("ALREADY CLAIMED!", Player.Text(stage, "alreadyClaimedText"));
                // Text gives null when nothing under that name is on screen, so this checks that
                // the ad prompt is gone.
                Assert.Null(Player.Text(stage, "watchAdText"));
            }
        }

        [Fact]
        public void ADuplicateOffersItsCardsFreeForAnAd()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                ShopItem offer = UnityEngine.Object.FindObjectsOfType<ShopItem>().First(i => i.config != null && i.config.type == "cards" && !i.config.isNew);
                // Invoking onClick directly skips the active and interactable checks that
                // Button.Press makes; First above throws if the shop shows no such card offer.
                offer.GetComponent<Button>().onClick.Invoke();
                stage.Run(1f);
                Assert.Equal("1/3", Player.Text(stage, "amountProgressText"));
                Player.Click(stage, "AdButton");
                stage.Run(2f);
                Assert.Equal("2/3", Player.Text(stage, "amountProgressText"));
                // The profile's world list is zero-based while the offer's world number starts at
                // one.
                JToken world = Player.Profile(stage, id)["world"][offer.config.settings.world - 1];
                Assert.Equal(2, (int)world["cards"].First(c => (int)c["value"] == offer.config.settings.index)["quantity"]);
                // One bought for coins reaches the card's requirement: nothing more to buy.
                Player.Click(stage, "BuyButton");
                stage.Run(2f);
                Assert.Equal("3/3", Player.Text(stage, "amountProgressText"));
                Assert.False(ShopUI.simplePopup.button.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheSummaryBonusIsGrantedThenItsCoinsFly()
        {
            // The stage goes in the inherited field rather than a using block, so Play.Dispose
            // disposes it and the instance Until and Text helpers reach it.
            stage = new Stage(output);
            id = Player.Back(stage);
            WinMatch(Match());
            Until(Active<EnlargeRewardPopupController>, "the bonus offer");
            Assert.Equal("+50%", Text("amountText"));
            Player.Click(stage, "watchAdButton");
            stage.Run(4f);
            Assert.Equal(600, (int)Player.Profile(stage, id)["coins"]);
            Assert.Equal("600", Text("coinText"));
        }
    }
}
