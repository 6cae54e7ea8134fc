/*
 * Exercises the welcome screen for a returning player made by Player.ReturningPlayer, which
 * returns the profile and can take setup that posts to the server first. It covers header totals,
 * the worlds list and its fees, the shop redirect when coins run short, the profile popup and
 * leaderboard, settings, Facebook login, popups on arrival and the card collection. Most steps
 * call the game's own handlers through stage commands, then check texts on screen, static game
 * state or the server profile.
 */
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // WelcomeScene's jobs for a player who finished the tutorial, through the host and the game's own code; a fresh data
    // folder each.
    [Collection("engine")]
    public class WelcomeTests : Play
    {
        // A tap on a world's page in the worlds list.
        static void TapWorld(Stage stage, int world)
        {
            // Finds the world page by its model index rather than its place on screen and invokes
            // its Button's onClick directly; First throws if no page has that index, and 0.1
            // seconds of game time follow.
            UnityEngine.Object.FindObjectsOfType<WorldComponent>().First(w => w.GetModel().index == world).GetComponent<Button>().onClick.Invoke();
            stage.Run(0.1f);
        }

        [Fact]
        public void AReturningPlayerSeesTheirCoinsDiamondsAndLevel()
        {
            using (var stage = new Stage(output))
            {
                JObject profile = Player.ReturningPlayer(stage);
                Assert.Equal((string)profile["coins"], Player.Text(stage, "coins"));
                Assert.Equal((string)profile["diamonds"], Player.Text(stage, "diamonds"));
                Assert.Equal((string)profile["level"], Player.Text(stage, "level"));
            }
        }

        [Fact]
        public void PlayThenTappingTheFirstWorldStartsItsGame()
        {
            using (var stage = new Stage(output))
            {
                Player.ReturningPlayer(stage);
                // PlayButtonClick brings the worlds into view, which WorldButton needs before it
                // can be clicked.
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                stage.Command("click WorldButton");
                Assert.Equal("GameplayScene", SceneManager.GetActiveScene().name);
                Assert.Equal(1, PreferencesConfig.preferences.world);
                Assert.Equal("world1", PreferencesConfig.preferences.assetbundle);
            }
        }

        [Fact]
        public void TheWorldsListShowsEachWorldAndALockedWorldCannotBePlayed()
        {
            using (var stage = new Stage(output))
            {
                Player.ReturningPlayer(stage);
                // The worlds come into view with Play.
                Assert.Empty(Player.Texts(stage, "nameText"));
                stage.Command("call PlayButtonController.PlayButtonClick");
                stage.Run(1f);
                // Names are sorted before comparing, so the check holds for any order on screen.
                Assert.Equal(new[] { "Forest", "Ocean", "Space" }, Player.Texts(stage, "nameText").OrderBy(n => n));
                // Only the unlocked world shows its entry fee.
                Assert.Equal(new[] { "50" }, Player.Texts(stage, "feeText"));
                // Ocean still needs its 12 cards.
                Assert.Contains("12", Player.Texts(stage, "requiredCardsText"));
                TapWorld(stage, 2);
                Assert.Equal("WelcomeScene", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void WithoutCoinsForTheEntryFeeTheNotEnoughCoinsPanelOpens()
        {
            using (var stage = new Stage(output))
            {
                // Five new cards at 100 coins spend the 500 a new player has.
                JObject profile = Player.ReturningPlayer(stage, before: id =>
                {
                    for (int i = 0; i < 5; i++) Player.Post(stage, "shop/" + id + "/purchase/card_w2_" + i + "/1");
                });
                // The five purchases leave 0 coins, below the 50 fee the worlds list shows.
                Assert.Equal(0, (int)profile["coins"]);
                Assert.Null(UnityEngine.Object.FindObjectOfType<NotEnoughCoinsPanel>());
                TapWorld(stage, 1);
                Assert.Equal("WelcomeScene", SceneManager.GetActiveScene().name);
                Assert.Equal("NOT ENOUGH COINS", Player.Text(stage, "TitleText"));
                // Its shopButton leads to the shop: the panel is gone and the paged rect rests on
                // page 1.
                stage.Command("click shopButton");
                stage.Run(1f);
                Assert.Null(UnityEngine.Object.FindObjectOfType<NotEnoughCoinsPanel>());
                Assert.Equal(1, WelcomeUIReferences.Instance.pagedRect.CurrentPage);
            }
        }

        [Fact]
        public void TheProfileShowsTheLevelAndTheLeaderboardWithThePlayersRowHighlighted()
        {
            using (var stage = new Stage(output))
            {
                // Bob is the player; a second profile named Ann, with its own id, is posted before
                // arrival so the leaderboard holds another player beside the server's own.
                JObject profile = Player.ReturningPlayer(stage, "Bob", id => Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-other", ["name"] = "Ann" }));
                Assert.Null(Player.Text(stage, "PopUpLevel"));
                stage.Command("call WelcomePanelController.OnAvatarClicked");
                stage.Run(2f);
                Assert.Equal((string)profile["level"], Player.Text(stage, "PopUpLevel"));
                Assert.Equal("N/A", Player.Text(stage, "PopUpRatio"));
                // Ranked by victories, then by name: the first three (Emma and Liam are the server's own players, Liam
                // waits behind the more button), then the player's own row.
                LeaderBoardComponent[] rows = UnityEngine.Object.FindObjectsOfType<LeaderBoardComponent>().OrderBy(r => r.transform.GetSiblingIndex()).ToArray();
                // Bob appears twice, in the top three and as the player's own row; his top-three
                // row at sibling index 1 is the yellow one, and Ann's above it is not.
                Assert.Equal(new[] { "Ann", "Bob", "Emma", "Bob" }, rows.Select(r => r.namePanel.text));
                Assert.Equal(Color.yellow, rows[1].img.color);
                Assert.NotEqual(Color.yellow, rows[0].img.color);
            }
        }

        [Fact]
        public void MusicTurnedOffInTheSettingsStaysOff()
        {
            using (var stage = new Stage(output))
            {
                Player.ReturningPlayer(stage);
                stage.Command("call MainButtonsWelcomeScene.OnSettingsButtonClicked");
                Assert.Equal("Settings", Player.Text(stage, "settingsTitleText"));
                // Music is switched off with the toggle, the panel closed and reopened, and the
                // off state then read from the audio manager, the stored preference and the toggle
                // itself.
                stage.Command("click musicToggle");
                stage.Command("call SettingsPanelUI.Close");
                Assert.Null(Player.Text(stage, "settingsTitleText"));
                stage.Command("call MainButtonsWelcomeScene.OnSettingsButtonClicked");
                Assert.False(AudioMgr.instance.isMusicEnabled);
                Assert.False(PrefsMgr.IsMusicEnabled);
                Assert.False(GameObject.Find("musicToggle").GetComponentInChildren<Toggle>().isOn);
            }
        }

        [Fact]
        public void LoggingInWithFacebookConnectsTheProfilePaysItsRewardAndShowsItsName()
        {
            using (var stage = new Stage(output))
            {
                JObject before = Player.ReturningPlayer(stage);
                Assert.Equal("Alice", Player.Text(stage, "username"));
                stage.Command("call OpenFacebookPanel.Open");
                Assert.Equal("DISCONNECTED", Player.Text(stage, "ConnectButtonText"));
                Assert.Null(Player.Text(stage, "DisconnectButtonText"));
                Player.ConnectFacebook(stage);
                JObject after = Player.Profile(stage, (string)before["id"]);
                Assert.Equal("100000000000001", (string)after["facebookID"]);
                // The reward is read as a difference: diamonds after must equal those before plus
                // 20, and the header must show the new total.
                Assert.Equal((int)before["diamonds"] + 20, (int)after["diamonds"]);
                Assert.Equal(((int)after["diamonds"]).ToString(), Player.Text(stage, "diamonds"));
                Assert.Equal("CONNECTED", Player.Text(stage, "DisconnectButtonText"));
                Assert.Null(Player.Text(stage, "ConnectButtonText"));
                // The header shows the Facebook name.
                Assert.Equal("Local Player", Player.Text(stage, "username"));
            }
        }

        [Fact]
        public void APlayerWithoutVictoriesIsNotAskedToRate()
        {
            using (var stage = new Stage(output))
            {
                Player.ReturningPlayer(stage);
                // No native popup of any kind is open on arrival, the rate prompt included.
                Assert.Empty(NativePopupBoard.Open);
            }
        }

        [Fact]
        public void TheCollectionShowsEachWorldsDeckWithTheCardsCollected()
        {
            using (var stage = new Stage(output))
            {
                Player.ReturningPlayer(stage);
                stage.Command("call BottomPanelScript.Swap 2");
                Assert.Equal(new[] { "Forest", "Ocean", "Space" }, Player.Texts(stage, "deckNameText"));
                // Counts are sorted, so only the set matters: two decks at 0 of 12 and one at 12
                // of 12.
                Assert.Equal(new[] { "0/12", "0/12", "12/12" }, Player.Texts(stage, "countText").OrderBy(t => t));
                // The boosters a new player has: two tips, a freeze and a shuffle.
                Assert.Equal(new[] { "<size=40>x</size>1", "<size=40>x</size>1", "<size=40>x</size>2" }, Player.Texts(stage, "amountText").Where(t => t.StartsWith("<size")).OrderBy(t => t));
            }
        }
    }
}
