/*
 * Drives the game's purchase paths end to end for a player back from the tutorial, then checks the
 * server profile read through Player.Profile and the texts on screen. Real-money items go through
 * StandInStore, whose NextPurchasePaid flag must be set before the tap or click that starts the
 * purchase; other offers are paid in diamonds or coins. Chest tests share ChestCards, which keeps
 * clicking the open chest and records each card shown as "deck:NEW mark", and Shown, which reads a
 * named text under a component. Each test owns its Stage and disposes it when its using block
 * ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    // Store payments checked by the server, the starter pack, the random cards offer, card levels and gift cards; a
    // player back after the tutorial (Play.cs' Player.Back), a fresh data folder each.
    [Collection("engine")]
    public class ShopPaymentTests : Play
    {
        [Fact]
        public void AStorePurchasePaidThroughTheStoreGivesItsItemOnce()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                StandInStore.NextPurchasePaid = true;
                Assert.True(Player.Tap(stage, "Handful of diamonds"));
                // Three seconds of game time give the purchase time to reach the server and the
                // header time to refresh before either total is read.
                stage.Run(3f);
                Assert.Equal(100, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("100", Player.Text(stage, "diamonds"));
                // The store delivers the same purchase again (as after a restart): the server has seen its receipt.
                var args = (PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { IAPController.GetProduct("diamonds_small") }, null);
                ((IStoreListener)typeof(IAPController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).ProcessPurchase(args);
                stage.Run(3f);
                // Still 100 after the replayed delivery, which is built with PurchaseEventArgs'
                // non-public constructor for diamonds_small and handed straight to the
                // IStoreListener kept in IAPController's private static instance field: the second
                // delivery credits nothing.
                Assert.Equal(100, (int)Player.Profile(stage, id)["diamonds"]);
            }
        }

        [Fact]
        public void TheRemoveAdsItemPaidThroughTheStoreRemovesAdsAndShowsDisabled()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                // Swap 0 moves the bottom panel to its first page, and the tap that follows must
                // find REMOVE ADS! there.
                stage.Command("call BottomPanelScript.Swap 0");
                StandInStore.NextPurchasePaid = true;
                Assert.True(Player.Tap(stage, "REMOVE ADS!"));
                stage.Run(3f);
                Assert.True((bool)Player.Profile(stage, id)["noInterstitialAds"]);
                Assert.Equal("DISABLED", Player.Text(stage, "ownedText"));
            }
        }

        [Fact]
        public void TheStarterPackIsOfferedAfterAMatchAndOnceBoughtIsNotOfferedAgain()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                // Gives the server a finished match for the player's key during setup, the
                // condition the STARTER PACK popup check below relies on.
                string id = Player.Back(stage, key => stage.Server.GiveFinishedMatch(key));
                Assert.Contains(NativePopupBoard.Open, p => p.title == "STARTER PACK");
                StandInStore.NextPurchasePaid = true;
                Player.Click(stage, "BUY");
                stage.Run(3f);
                Assert.Equal(1500, (int)Player.Profile(stage, id)["coins"]);
                Assert.Equal("1500", Player.Text(stage, "coins"));
                // Bought up to its limit, the offer the purchase refreshes keeps its button off.
                Assert.False(WelcomeUIReferences.Instance.starterPackButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AStarterPackLeftUnpaidInTheStoreIsACancelNotALostConnection()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage, key => stage.Server.GiveFinishedMatch(key));
                Player.Click(stage, "BUY");
                // Runs 35 seconds, far more than the 3 the paid purchases get, before checking
                // that no "Connection lost" popup came up.
                stage.Run(35f);
                Assert.DoesNotContain(NativePopupBoard.Open, p => p.title == "Connection lost");
            }
        }

        [Fact]
        public void TheRandomCardsOfferOpensItsPopupAndBuysThreeCards()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                // The offer opens its description popup, and BuyButton there pays in diamonds,
                // leaving 35 on the profile while counterText shows the 3 cards given.
                Assert.True(Player.Tap(stage, "3 random cards"));
                Assert.Equal("3 RANDOM CARDS", Player.Text(stage, "descriptionTitle"));
                Player.Click(stage, "BuyButton");
                stage.Run(3f);
                Assert.Equal(35, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("3", Player.Text(stage, "counterText"));
            }
        }

        [Fact]
        public void ACardWithEnoughCopiesIsUpgradedForCoinsUpToTheLastLevelWhichShowsLegendaryAndOffersNoMoreUpgrade()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage, key =>
                {
                    // Five server purchases of card_w1_0 give the copies the upgrades need; each
                    // gift those purchases leave in gifts-history is then deleted by its uuid.
                    for (int i = 0; i < 5; i++) Player.Post(stage, "shop/" + key + "/purchase/card_w1_0/1");
                    foreach (JObject gift in Player.Get(stage, key + "/gifts-history")["data"]) Player.Delete(stage, key + "/gifts-history/" + gift["uuid"]);
                });
                // Opens the popup of the world 1 collection card whose cardStatus value is 0,
                // reading both private fields through Field; First throws if no such card is on
                // screen.
                UnityEngine.Object.FindObjectsOfType<CollectionDeckCard>().First(c => Field<WorldsResponse>(c, "world").id == 1 && Field<CardStatus>(c, "cardStatus").value == 0).DisplayPopup();
                stage.Run(1f);
                // buttonText is looked up under UPGRADE; the price reads 50 before the first
                // upgrade and 150 before the second.
                Assert.Equal("UPGRADE 50", Player.Text(stage, "buttonText", "UPGRADE"));
                stage.Call("CardCollectionPopup.UpgradeCard", new string[0]);
                stage.Run(3f);
                Assert.Equal("300", Player.Text(stage, "coins"));
                Assert.Equal("UPGRADE 150", Player.Text(stage, "buttonText", "UPGRADE"));
                stage.Call("CardCollectionPopup.UpgradeCard", new string[0]);
                stage.Run(3f);
                // Two upgrades take the first card of the first world to level 3, the last one, so
                // LEGENDARY shows and no upgrade button text is left.
                Assert.Equal(3, (int)Player.Profile(stage, id)["world"][0]["cards"][0]["level"]);
                Assert.Equal("LEGENDARY", Player.Text(stage, "maxUpgradeLegendaryText"));
                Assert.Null(Player.Text(stage, "buttonText", "UPGRADE"));
            }
        }

        [Fact]
        public void AnUnlockingBoxOpensNowForItsDiamondsPriceAndMarksOnlyItsNewCardNew()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                // VictoryBoxOpenedNow returns the player id after paying diamonds to open the
                // unlocking box; of its three cards only the Ocean one is new.
                string id = VictoryBoxOpenedNow(stage);
                Assert.Equal(new[] { "Ocean:NEW!", "Forest:", "Forest:" }, ChestCards(stage, 3));
                JObject profile = Player.Profile(stage, id);
                Assert.Equal(47, (int)profile["diamonds"]);
                Assert.Single(profile["box"]["slots"]);
            }
        }

        [Fact]
        public void AMemoriesBoxsNewCardIsMarkedNewAndItsDuplicateIsNot()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                // Five won matches' puzzles: a new Ocean card and a second copy of a Forest card.
                Player.Back(stage, key => stage.Server.GiveMemoriesPuzzles(key));
                stage.Command("call RewardUI.OpenMemoriesGiftBoxButton");
                stage.Run(2f);
                Assert.Equal(new[] { "Ocean:NEW!", "Forest:" }, ChestCards(stage, 2));
            }
        }

        [Fact]
        public void AnOpenedVictoryChestGivesOneMoreGiftForAnAdWithACopyOfAnOwnedCardNotMarkedNew()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = VictoryBoxOpenedNow(stage);
                OpenChest(stage);
                Assert.Equal("Get a free Reward!", Player.Text(stage, "titleText"));
                // Snapshots each card's quantity across all worlds in profile order, so before and
                // after can be compared index by index.
                Func<int[]> copies = () => Player.Profile(stage, id)["world"].SelectMany(w => w["cards"]).Select(c => (int)c["quantity"]).ToArray();
                int[] before = copies();
                Player.Click(stage, "watchButton");
                stage.Run(2f);
                Assert.True(WelcomeUIReferences.Instance.chestPopupRewardController.Victory_chest.gameObject.activeSelf);
                Assert.Equal("3", Player.Text(stage, "counterText"));
                // The extra card copies one the player holds, whichever: no NEW mark, and it counts the copies held now.
                int[] after = copies();
                Assert.Matches("^(Forest|Ocean):$", ChestCards(stage, 1)[0]);
                stage.Run(1f);
                // Exactly one quantity rose (Single throws otherwise), and the last chest card's
                // duplicatesCount must start with that new quantity and a slash, e.g. "2/" for a
                // card now held twice.
                Assert.StartsWith(after.Where((n, i) => n > before[i]).Single() + "/", Shown(UnityEngine.Object.FindObjectsOfType<ChestCardComponent>().Last(), "duplicatesCount"));
                OpenChest(stage);
                Assert.Equal(590, (int)Player.Profile(stage, id)["coins"]);
                Assert.Equal("590", Player.Text(stage, "coins"));
                Assert.False(WelcomeUIReferences.Instance.additionalRewardPopup.gameObject.activeSelf);
            }
        }

        // Clicks on the open chest until it has shown that many cards: each as its deck and its NEW mark.
        static string[] ChestCards(Stage stage, int count)
        {
            var cards = new System.Collections.Generic.List<string>();
            // last holds the card component seen after the previous click; a click that leaves the
            // same component last, or shows one whose Title does not start with Card, adds
            // nothing, so clicking goes on until count cards are recorded.
            for (ChestCardComponent last = null, shown; cards.Count < count; last = shown)
            {
                stage.Call("ChestPopupRewardController.OnChestClicked", new string[0]);
                stage.Run(1f);
                shown = UnityEngine.Object.FindObjectsOfType<ChestCardComponent>().Last();
                // newCardText is empty or absent for a card that is not new, both giving entries
                // such as "Forest:" beside "Ocean:NEW!".
                if (shown != last && Shown(shown, "Title").StartsWith("Card")) cards.Add(Shown(shown, "deckName") + ":" + Shown(shown, "newCardText"));
            }
            return cards.ToArray();
        }

        static string Shown(UnityEngine.Component owner, string name)
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so a hidden
            // text gives null, as does a name no text has.
            return owner.GetComponentsInChildren<TMPro.TMP_Text>().FirstOrDefault(t => t.name == name)?.text;
        }
    }
}
