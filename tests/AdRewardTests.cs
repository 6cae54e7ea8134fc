using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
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
                Assert.True(Player.Tap(stage, "Watch AD"));
                stage.Run(2f);
                Assert.Equal("55", Player.Text(stage, "diamonds"));
                Assert.Equal(55, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("ALREADY CLAIMED!", Player.Text(stage, "alreadyClaimedText"));
                Assert.Null(Player.Text(stage, "watchAdText"));
            }
        }

        [Fact]
        public void TheCooldownRefusesASecondFreeDiamondsReward()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                for (int i = 0; i < 2; i++)
                {
                    AdsController.Instance.RequestFreeDiamondsReward();
                    stage.Run(2f);
                }
                Assert.Equal(55, (int)Player.Profile(stage, id)["diamonds"]);
                Player.Later(301);
                AdsController.Instance.RequestFreeDiamondsReward();
                stage.Run(2f);
                Assert.Equal("60", Player.Text(stage, "diamonds"));
            }
        }

        [Fact]
        public void FreeCoinsAreGrantedAndShownInTheHeader()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                AdsController.Instance.ShowFreeCurrencyVideoAd(null, CurrencyType.coins);
                stage.Run(2f);
                Assert.Equal("600", Player.Text(stage, "coins"));
                Assert.Equal(600, (int)Player.Profile(stage, id)["coins"]);
            }
        }

        [Fact]
        public void ADuplicateOffersItsCardsFreeForAnAd()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                ShopItem offer = UnityEngine.Object.FindObjectsOfType<ShopItem>().First(i => i.config != null && i.config.type == "cards" && !i.config.isNew);
                offer.GetComponent<Button>().onClick.Invoke();
                stage.Run(1f);
                Assert.Equal("1/3", Player.Text(stage, "amountProgressText"));
                Player.Click(stage, "AdButton");
                stage.Run(2f);
                Assert.Equal("2/3", Player.Text(stage, "amountProgressText"));
                JToken world = Player.Profile(stage, id)["world"][offer.config.settings.world - 1];
                Assert.Equal(2, (int)world["cards"].First(c => (int)c["value"] == offer.config.settings.index)["quantity"]);
            }
        }

        [Fact]
        public void AnOpenedVictoryChestGivesOneMoreGiftForAnAd()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = VictoryBoxUnlocking(stage);
                Player.Click(stage, "OpenBoxButton");
                stage.Run(2f);
                OpenChest(stage);
                Assert.Equal("Get a free Reward!", Player.Text(stage, "titleText"));
                Player.Click(stage, "watchButton");
                stage.Run(2f);
                ChestPopupRewardController chest = WelcomeUIReferences.Instance.chestPopupRewardController;
                Assert.True(chest.Victory_chest.gameObject.activeSelf);
                Assert.Equal("3", Player.Text(stage, "counterText"));
                OpenChest(stage);
                Assert.Equal(590, (int)Player.Profile(stage, id)["coins"]);
                Assert.Equal("590", Player.Text(stage, "coins"));
                Assert.False(WelcomeUIReferences.Instance.additionalRewardPopup.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheSummaryBonusIsGrantedThenItsCoinsFly()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                WinAMatch(stage, id);
                Until(stage, () => UnityEngine.Object.FindObjectOfType<EnlargeRewardPopupController>() != null, "the bonus offer");
                Assert.Equal("+50%", Player.Text(stage, "amountText"));
                Player.Click(stage, "watchAdButton");
                stage.Run(4f);
                Assert.Equal(600, (int)Player.Profile(stage, id)["coins"]);
                Assert.Equal("600", Player.Text(stage, "coinText"));
            }
        }

        // The player taps Play and the first world, then Start, and takes every pair (knowing the server's deal).
        static void WinAMatch(Stage stage, string id)
        {
            stage.Command("call PlayButtonController.PlayButtonClick");
            stage.Run(1f);
            stage.Command("click WorldButton");
            Until(stage, () => UnityEngine.Object.FindObjectOfType<TutorialBoosterUI>() != null, "the booster tutorial");
            stage.Command("call TutorialBoosterUI.CloseTutorialWindow");
            Until(stage, () => UnityEngine.Object.FindObjectOfType<StartButtonController>() != null && Player.Text(stage, "p2Name") == "Charlie", "an opponent");
            stage.Command("call StartButtonController.OnStartButtonClicked");
            int[] cards = null;
            Until(stage, () => (cards = stage.Server.Cards(id)) != null, "the deal");
            foreach (int a in Enumerable.Range(0, cards.Length))
            {
                int b = Array.IndexOf(cards, cards[a], a + 1);
                if (b < 0 || cards.Take(a).Contains(cards[a])) continue;
                Until(stage, () => MyTurn, "the turn");
                Input.SimulatePress(GameplayUIReferences.Instance.gridUI.GetGrid()[a]);
                Until(stage, () => GameplayModel.Instance.lastCardResult != null && GameplayModel.Instance.lastCardResult.index == a, "card " + a);
                Input.SimulatePress(GameplayUIReferences.Instance.gridUI.GetGrid()[b]);
                Until(stage, () => LastTurnResult.turnResult != null && LastTurnResult.turnResult.cards.secondCard?.index == b, "pair " + a);
            }
            Until(stage, () => SceneManager.GetActiveScene().name == "SummaryScene", "the summary");
        }
    }
}
