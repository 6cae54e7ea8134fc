/*
 * Drives the welcome scene the way a player would and checks what appears on screen. Each test
 * builds a fresh Stage and first calls Player.Back. It then triggers methods or clicks by name and
 * runs the stage for a few seconds so transitions can finish. Finally it asserts on visible texts,
 * active objects, PlayerPrefs or layout positions. The shared "engine" collection keeps xUnit from
 * running these tests in parallel with other tests in that collection.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // WelcomeScene as a person sees it: what is on screen and what a tap reaches; a fresh data folder each.
    [Collection("engine")]
    public class WelcomeScreenTests : Play
    {
        [Fact]
        public void FromTheWorldsTheBottomBarSlidesBackAndShowsTheShop()
        {
            // The stage log goes to TextWriter.Null because this test reads scene state, not
            // output.
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                // Swap 0 runs after the worlds page has opened, so the asserts below check that
                // the bar returned to the main menu. The shop's "Pile of coins" should show, with
                // no PLAY text, no name texts and the first slot highlighted.
                stage.Command("call BottomPanelScript.Swap 0");
                stage.Run(2f);
                Assert.True(WelcomeScreenNavigation.Instance.IsOnMainMenuScreen());
                Assert.Contains("Pile of coins", Player.Texts(stage));
                Assert.DoesNotContain("PLAY", Player.Texts(stage));
                Assert.Empty(Player.Texts(stage, "nameText"));
                Assert.True(GameObject.Find("slot0").GetComponent<BottomButtonSlotController>().isHighlighted);
            }
        }

        [Fact]
        public void ALockedWorldSaysWhatItNeeds()
        {
            // The log is captured here because the locked world's answer is only visible as a
            // floating text written to the output.
            var output = new StringWriter();
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                stage.Command("click Ocean");
                // Stripping carriage returns lets the expected "\n" separators match on any
                // platform's line endings.
                Assert.EndsWith("clicked Ocean\n  FloatingText(Clone): Collect <color=yellow>12</color> more cards!\n", output.ToString().Replace("\r", ""));
            }
        }

        [Fact]
        public void ADeckCardOpensByClickAsItself()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                stage.Command("call BottomPanelScript.Swap 2");
                // The first deck card is opened through a named click, while the second is opened
                // below by invoking its Button's onClick directly.
                stage.Command("click Level 1");
                stage.Run(1f);
                Assert.Equal("Card#1", Player.Text(stage, "cardName"));
                UnityEngine.Object.FindObjectsOfType<CollectionDeckCard>()[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                stage.Run(1f);
                Assert.Equal("Card#2", Player.Text(stage, "cardName"));
            }
        }

        [Fact]
        public void ANewPlayersPrivacyPopupOpensAndIsAcceptedWithTheToggleOn()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                Assert.Equal("Please read and accept our terms.", Player.Text(stage, "content"));
                stage.Command("click AcceptButton");
                // Accepting while the toggle is off must not store the acceptance key.
                Assert.False(PlayerPrefs.HasKey("privacy-accepted"));
                stage.Command("click toggle");
                stage.Command("click AcceptButton");
                Assert.True(PlayerPrefs.HasKey("privacy-accepted"));
                // A null content text means the popup has closed after the toggled accept.
                Assert.Null(Player.Text(stage, "content"));
            }
        }

        [Fact]
        public void TheWorldArrowsChooseTheWorldInView()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                stage.Command("call PlayButtonController.PlayButtonClick");
                WorldUI worlds = UnityEngine.Object.FindObjectOfType<WorldUI>();
                // Ocean, still locked, comes into view: no play button, and a left arrow to come back.
                stage.Command("call WorldUI.Move 1");
                stage.Run(1f);
                Assert.False(worlds.playButton.gameObject.activeSelf);
                Assert.True(worlds.leftArrow.gameObject.activeSelf);
                // Stepping back to Forest is expected to bring back its play button and hide the
                // left arrow.
                stage.Command("call WorldUI.Move -1");
                stage.Run(1f);
                Assert.True(worlds.playButton.gameObject.activeSelf);
                Assert.False(worlds.leftArrow.gameObject.activeSelf);
                // Reloaded with Ocean in view, the worlds start again at Forest: two steps on, Space has the last page beyond it.
                stage.Command("call WorldUI.Move 1");
                stage.Run(1f);
                // GetProfile reloads the profile, and the two-second run gives the worlds view
                // time to rebuild before the next moves.
                ProfileController.Instance.GetProfile();
                stage.Run(2f);
                for (int step = 0; step < 2; step++)
                {
                    stage.Command("call WorldUI.Move 1");
                    stage.Run(1f);
                }
                Assert.True(worlds.leftArrow.gameObject.activeSelf);
                Assert.True(worlds.rightArrow.gameObject.activeSelf);
                // One more step brings the "more worlds" page: nothing to play, and no page beyond it.
                stage.Command("call WorldUI.Move 1");
                stage.Run(1f);
                Assert.False(worlds.rightArrow.gameObject.activeSelf);
                Assert.False(worlds.playButton.gameObject.activeSelf);
                // Reloaded there, Forest is in view again with the right arrow to step on.
                ProfileController.Instance.GetProfile();
                // This reload starts from the last page, unlike the earlier one that started with
                // Ocean in view.
                stage.Run(2f);
                Assert.True(worlds.rightArrow.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheHeaderPlusGoesToTheShopsCoins()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                // The focus target is passed as an argument array through stage.Call rather than
                // written as command text.
                stage.Call("WelcomeHeaderController.FocusOnAddCurrencyClicked", new[] { "MEMORY COINS" });
                stage.Command("call WelcomeHeaderController.SwapOnAddCurrencyClicked 0");
                // The swap is called with argument 0, yet the paged rect is expected to end up on
                // page 1.
                Assert.Equal(1, WelcomeUIReferences.Instance.pagedRect.CurrentPage);
                // The shop's list scrolls the coins segment's top to the focus line, 200 above the middle of the screen.
                ShopContentScroller list = WelcomeUIReferences.Instance.shopUI.contentScroller;
                // The heights of every segment before the coins segment are summed, and the
                // summing stops at the first segment whose id matches.
                float top = list.GetComponentsInChildren<ShopItemSegment>().TakeWhile(x => x.id != "MEMORY COINS").Sum(x => x.GetComponent<RectTransform>().sizeDelta.y);
                // If, for example, the segments above the coins segment total 300, the expected
                // anchored y is 300 + 960 − 200 = 1060. The integer division 1920 / 2 is exact.
                Assert.Equal(top + 1920 / 2 - 200, list.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
    }
}
