/*
 * Drives a match through the Stage host, reaching the first turn through Play's Start and Match
 * and then sending host commands: clicks, offline and online, opponent events and calls on game
 * statics. Each test then checks the active scene, live UI components, the printed output or the
 * profile the server holds. Stage and output are Play's fields, so Play disposes the stage and
 * deletes the data folder after each test. A failed wait reports its description followed by
 * everything printed so far.
 */
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Chat and connection trouble in a match, through the host and the game's own code. Waits run frames until a
    // condition holds or real seconds pass.
    [Collection("engine")]
    public class ConnectionTests : Play
    {
        /// <summary>
        /// Looked up on every access instead of cached, so it follows whichever ChatUI the current
        /// scene holds, and it is null when none is active.
        /// </summary>
        static ChatUI Chat { get { return UnityEngine.Object.FindObjectOfType<ChatUI>(); } }

        // A returning player finds the opponent and starts the match; on to the first turn. Returns the deal.
        int[] StartMatch()
        {
            Start();
            return Match();
        }

        int Defeats()
        {
            // Reads the server's profile over HTTP, so the count is what the server recorded, not
            // what the client shows.
            return (int)Player.Profile(stage, id)["defeat"];
        }

        [Fact]
        public void AChatMessageReachesItsBubbleAndTheOpponentAnswersNowAndThen()
        {
            StartMatch();
            stage.Command("click chatButton");
            stage.Command("click Good luck!");
            Until(() => Chat.p1Bubble.gameObject.activeSelf && Chat.p1Text.text == "Good luck!", "the player's bubble");
            // Game time long enough for the player's bubble clip to finish before the assertion
            // below.
            stage.Run(3.5f);
            Assert.False(Chat.p1Bubble.gameObject.activeSelf, "the player's bubble hides as its clip ends");
            // The opponent only answers sometimes, so up to 30 messages go out one second apart,
            // and the loop stops as soon as the opponent's bubble shows.
            for (int i = 0; i < 30 && !Chat.p2Bubble.gameObject.activeSelf; i++)
            {
                stage.Command("click chatButton");
                stage.Command("click Nice!");
                stage.Run(1f);
            }
            Assert.True(Chat.p2Bubble.gameObject.activeSelf, "the opponent's bubble");
            // An answer may be text or an image, so either counts.
            Assert.True(Chat.p2Text.text != "" || Chat.p2Img.GetComponent<UnityEngine.UI.Image>().sprite != null);
        }

        [Fact]
        public void TheFirstTimeoutOpensTheAfkWarning()
        {
            StartMatch();
            Until(Active<AfkWarningUI>, "the AFK warning", 25);
            // Takes the last line the host printed that starts with "  timer: " and keeps what
            // follows those nine characters, so "  timer: 30" gives "30".
            Assert.Equal("30", output.ToString().Split('\n').Last(l => l.StartsWith("  timer: ")).Substring(9).Trim());
            stage.Command("click okButton");
            Assert.False(Active<AfkWarningUI>());
        }

        [Fact]
        public void OfflineThenBackOnlineRejoinsTheMatch()
        {
            StartMatch();
            bool synced = false;
            // Subscribed before going offline so the rejoin's sync event cannot be missed.
            NotificationCenter.Instance.SyncMessageEvent += () => synced = true;
            stage.Command("offline");
            Until(() => !GameplayController.Instance.serverConnection.IsConnected, "the socket to drop");
            Assert.Equal(NetworkReachability.NotReachable, Application.internetReachability);
            stage.Run(3f);
            stage.Command("online");
            Until(() => synced, "the rejoin's sync");
            Assert.True(GameplayController.Instance.serverConnection.IsConnected);
        }

        [Fact]
        public void OfflineAtLoginShowsOnePopupAndTryAgainOnlineBootsOn()
        {
            // Built here instead of through Start, which boots at once; the stage must exist to go
            // offline before the boot. Held in the inherited field so Dispose still cleans it up.
            stage = new Stage(output);
            stage.Command("offline");
            stage.Boot();
            stage.Run(1f);
            Assert.Single(NativePopupBoard.Open);
            stage.Command("online");
            stage.Command("click Try again");
            Until(() => SceneManager.GetActiveScene().name == "TutorialScene", "the boot to go on");
        }

        [Fact]
        public void WhenTheOpponentLeavesThePlayerPlaysOnAlone()
        {
            int[] cards = StartMatch();
            // Asserted so the test stops here if the server reports it could not make the opponent
            // leave.
            Assert.True(stage.Server.OpponentLeaves(id, false));
            // The first tile whose card differs from tile 0's, so tapping both is a sure miss: a
            // deal starting 3, 3, 5 gives 2.
            int miss = Enumerable.Range(1, cards.Length - 1).First(i => cards[i] != cards[0]);
            stage.Command("click Tile0");
            Until(() => GameplayModel.Instance.lastCardResult != null, "the first card");
            stage.Command("click Tile" + miss);
            Until(() => LastTurnResult.turnResult?.cards.secondCard?.index == miss, "the missed turn");
            Assert.Equal(id, LastTurnResult.turnResult.next.player);
            Until(Active<OpponentLeftInfo>, "the opponent-left note");
        }

        [Fact]
        public void WhenTheOpponentLosesItsConnectionTheMatchEndsWithNoResult()
        {
            StartMatch();
            stage.Command("opponent lost");
            Until(() => NativePopupBoard.Open.Any(p => p.title == "Opponent left"), "the opponent-left popup");
            stage.Command("click Go back to menu");
            Until(() => SceneManager.GetActiveScene().name == "WelcomeScene", "the welcome scene");
            JObject profile = Player.Profile(stage, id);
            // The sum is zero only if none of the three counters moved, which relies on the new
            // player starting with all of them at zero.
            Assert.Equal(0, (int)profile["victory"] + (int)profile["draw"] + (int)profile["defeat"]);
        }

        [Fact]
        public void LeavingTheMatchCountsADefeat()
        {
            StartMatch();
            stage.Command("call PopupManager.BackButton");
            stage.Command("click Leave");
            Until(() => SceneManager.GetActiveScene().name == "WelcomeScene", "the welcome scene");
            // The defeat reaches the server later than the scene change, so it gets its own wait.
            Until(() => Defeats() == 1, "the defeat after the reconnect window");
        }

        [Fact]
        public void AQuitCountsADefeatAndTellsTheQuitterNothing()
        {
            StartMatch();
            stage.Command("call GameplayController.QuitGame");
            Until(() => Defeats() == 1, "the defeat");
            stage.Run(2f);
            // Checks the whole output, after two more seconds in which a late notice could have
            // printed.
            Assert.DoesNotContain("opponent has left", output.ToString());
        }
    }
}
