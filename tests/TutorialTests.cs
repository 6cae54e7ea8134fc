/*
 * Plays the tutorial by tapping tiles in pairs that follow the board layouts in the class comment,
 * then checks the hint bubble, the score, the turn change and, at the end, the scene and the
 * server profile.
 */
using System.Net.Http;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The tutorial as a new player plays it, through the host and the game's own code, on a fresh data folder each.
    // Boards: first 0:1 1:2 2:2 3:1; after Start 0:3 1:1 2:5 3:2 4:2 5:0 6:4 7:0 8:4 9:5 10:3 11:1 (Tutorial.cs).
    [Collection("engine")]
    public class TutorialTests : Play
    {
        // "tap TileN" taps a tile of the board on screen; other lines are host commands.
        static void Play(Stage stage, string commands)
        {
            // Commands are split on semicolons and trimmed; a part starting with tap taps the
            // named tile and runs one engine step, with the line itself as the assert message, and
            // any other part goes to the host.
            foreach (string line in commands.Split(';'))
            {
                string[] tap = line.Trim().Split(' ');
                if (tap[0] == "tap") { Assert.True(Stage.TapTile(tap[1]), line); stage.Run(UnityEngine.Engine.step); }
                else stage.Command(line);
            }
        }

        Stage BootIntoTutorial()
        {
            // The caller owns the returned stage and disposes it.
            var stage = new Stage(output);
            Player.BootInto(stage, "TutorialScene");
            stage.Run(3f);
            return stage;
        }

        [Fact]
        public void TheTutorialCompletesAndCreatesTheProfile()
        {
            using (Stage stage = BootIntoTutorial())
            {
                // First board pairs 0 with 3 and 1 with 2; after Start the pairs are 0-10 (3),
                // 1-11 (1), 2-9 (5), 3-4 (2), 5-7 (0) and 6-8 (4).
                Play(stage, "tap Tile0; tap Tile3; run 1; tap Tile1; tap Tile2; run 3; click StartButton; run 1");
                Play(stage, "tap Tile0; tap Tile10; run 1; tap Tile1; tap Tile11; run 1; tap Tile2; tap Tile9; run 1;"
                    + "tap Tile3; tap Tile4; run 1; tap Tile5; tap Tile7; run 1; tap Tile6; tap Tile8; run 5");
                Assert.Equal("SummaryScene", SceneManager.GetActiveScene().name);
                // Reads the profile over HTTP straight from the host's server for p1ID;
                // data.tutorial.main must be true.
                JObject profile = JObject.Parse(new HttpClient().GetStringAsync(
                    "http://127.0.0.1:" + stage.Server.Port + "/gs/0.1/profile/" + ServerConnectionConfig.p1ID).GetAwaiter().GetResult());
                Assert.True((bool)profile["data"]["tutorial"]["main"]);
            }
        }

        [Fact]
        public void AMissOnTheFirstBoardShowsTheRetryHintAndAPairMovesOn()
        {
            using (Stage stage = BootIntoTutorial())
            {
                Assert.Equal("Turn over two tiles to find a pair!", Player.Text(stage, "bubbleText"));
                // Tiles 0 and 1 hold 1 and 2, a miss; tiles 0 and 3 both hold 1, a pair, which
                // puts 1 in s1.
                Play(stage, "tap Tile0; tap Tile1; run 3");
                Assert.Equal("Not a pair! Try again.", Player.Text(stage, "bubbleText"));
                Play(stage, "tap Tile0; tap Tile3; run 2");
                Assert.Equal("Well done! Find one more pair.", Player.Text(stage, "bubbleText"));
                Assert.Equal("1", Player.Text(stage, "s1"));
            }
        }

        [Fact]
        public void AMissInTheMatchHandsTheTurnToCharlieAndLocksTheBoard()
        {
            using (Stage stage = BootIntoTutorial())
            {
                Play(stage, "tap Tile0; tap Tile3; run 1; tap Tile1; tap Tile2; run 3; click StartButton; run 1");
                // On the second board tiles 0 and 1 hold 3 and 1, so the miss passes the turn
                // before Tile10 is tapped.
                Play(stage, "tap Tile0; tap Tile1; run 2; tap Tile10");
                Assert.Contains("CHARLIE", Player.Text(stage, "text"));
                Assert.Equal(8, UnityEngine.Object.FindObjectOfType<GridUI>().GetGrid()[10].layer);
            }
        }
    }
}
