using System;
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
        static string[] Shown(Stage stage) { return stage.Texts().Select(t => t.Value).ToArray(); }

        [Fact]
        public void ShowListsOnlyThePageInViewAndWhatTheGameSwitchedOn()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                string[] main = Shown(stage);
                Assert.Contains("PLAY", main);
                Assert.Empty(main.Intersect(new[] { "Pile of coins", "LEGENDARY", "Deutsch" }));
                Assert.DoesNotContain(stage.Texts(), t => t.Key == "deckNameText" || t.Key == "unlockText");
                // From the matchmaking panel the bottom bar slides back to main and shows the shop.
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                stage.Command("call BottomPanelScript.Swap 0");
                stage.Run(2f);
                Assert.True(WelcomeScreenNavigation.Instance.IsOnMainMenuScreen());
                Assert.Contains("Pile of coins", Shown(stage));
                Assert.DoesNotContain("PLAY", Shown(stage));
                Assert.True(GameObject.Find("slot0").GetComponent<BottomButtonSlotController>().isHighlighted);
            }
        }

        [Fact]
        public void ALockedWorldSaysWhatItNeeds()
        {
            var output = new StringWriter();
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                stage.Command("click Ocean");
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
                stage.Command("click Level 1");
                stage.Run(1f);
                Assert.Equal("Card#1", Player.Text(stage, "cardName"));
                UnityEngine.Object.FindObjectsOfType<CollectionDeckCard>()[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                stage.Run(1f);
                Assert.Equal("Card#2", Player.Text(stage, "cardName"));
            }
        }

        [Fact]
        public void AChosenLanguageStaysChosenOnTheNextStart()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                stage.Command("call MainButtonsWelcomeScene.OnSettingsButtonClicked");
                stage.Command("click Deutsch");
            }
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                Assert.Equal("de", I2.Loc.LocalizationManager.CurrentLanguageCode);
            }
            // Another device (data folder) keeps its own.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataDir, "other"));
            using (new Stage(TextWriter.Null)) Assert.Equal("en", I2.Loc.LocalizationManager.CurrentLanguageCode);
        }

        [Fact]
        public void ANewPlayersPrivacyPopupOpensAndIsAcceptedWithTheToggleOn()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                Assert.Equal("Please read and accept our terms.", Player.Text(stage, "content"));
                stage.Command("click AcceptButton");
                Assert.False(PlayerPrefs.HasKey("privacy-accepted"));
                stage.Command("click toggle");
                stage.Command("click AcceptButton");
                Assert.True(PlayerPrefs.HasKey("privacy-accepted"));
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
                stage.Command("call WorldUI.Move 1");
                stage.Run(1f);
                stage.Command("call WorldUI.Move -1");
                stage.Run(1f);
                Assert.Equal(1, PreferencesConfig.preferences.world);
            }
        }

        [Fact]
        public void TheHeaderPlusGoesToTheShopsCoins()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                Player.Back(stage);
                stage.Call("WelcomeHeaderController.FocusOnAddCurrencyClicked", new[] { "MEMORY COINS" });
                stage.Command("call WelcomeHeaderController.SwapOnAddCurrencyClicked 0");
                Assert.Contains("Pile of coins", Shown(stage));
            }
        }
    }
}
