using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // A match through the host and the game's own code: the player taps tiles, the stand-in server plays the opponent.
    // Waits here run frames until a condition holds or real seconds pass.
    // The player knows the board (the server's dealt cards), as one who remembers every card would.
    [Collection("engine")]
    public class MatchTests : Play
    {
        static GameObject[] Grid { get { return GameplayUIReferences.Instance.gridUI.GetGrid(); } }

        [Fact]
        public void AWholeMatchFromTheSearchToTheSummaryAndBack()
        {
            Start();
            WinMatch(Match());
            Until(() => Active<GoToWelcomeButtonController>() || Active<EnlargeRewardPopupController>(), "the rewards");
            Assert.Equal("VICTORY!", Text("winnerText"));
            Assert.Equal("100", Text("mainText"));
            if (Active<EnlargeRewardPopupController>()) stage.Command("click closeButton");
            stage.Command("call GoToWelcomeButtonController.GoToWelcomeScene");
            Until(() => SceneManager.GetActiveScene().name == "WelcomeScene" && Text("coins") == "550", "the welcome scene with 500 - 50 + 100 coins");
        }

        [Fact]
        public void AMatchingPairScoresOnScreenAndThePlayerGoesAgainWhileAMissPassesTheTurn()
        {
            Start();
            int[] cards = Match();
            int[] pair = Pair(cards);
            Turn(pair[0], pair[1]);
            Until(() => MyTurn, "the player's turn again");
            Until(() => Text("s1") == "1", "the player's score on screen", 5);
            Assert.Equal("0", Text("s2"));
            int miss = Enumerable.Range(0, cards.Length).First(i => !pair.Contains(i) && cards[i] != cards[Pair(cards, pair)[0]]);
            Turn(Pair(cards, pair)[0], miss);
            Until(() => MainConfig.Instance.gameplayConf.gameplayState == GameplayState.OpponentTurn, "the opponent's turn");
            Assert.Equal("1", Text("s1"));
        }

        [Fact]
        public void ATipBoughtWithEnergyShowsAPair()
        {
            Start();
            int[] cards = Match("Tip");
            int[] taken = new int[0];
            // Each pair of level-1 cards gives 10 energy; the tip costs 25.
            for (int i = 0; i < 3; i++)
            {
                int[] pair = Pair(cards, taken);
                Turn(pair[0], pair[1]);
                taken = taken.Concat(pair).ToArray();
            }
            Until(() => MyTurn, "the player's turn again");
            stage.Command("click useBooster0");
            // The host prints "TileN bounces" for each tile the tip shows.
            Func<int[]> bounced = () => Enumerable.Range(0, Grid.Length).Where(i => output.ToString().Contains("  Tile" + i + " bounces\n")).ToArray();
            Until(() => bounced().Length == 2, "two tiles shown");
            int[] shown = bounced();
            Assert.Equal(cards[shown[0]], cards[shown[1]]);
            Assert.DoesNotContain(shown[0], taken);
        }
    }
}
