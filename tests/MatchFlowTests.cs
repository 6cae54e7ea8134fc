using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The match as a person plays it from the host: a second match in one run, the player's own freeze, the opponent's
    // booster, the opponent's freeze through its shuffle. The player knows the board (the server's dealt cards).
    [Collection("engine")]
    public class MatchFlowTests : Play
    {
        [Fact]
        public void AFreezeThePlayerUsedDoesNotBlockThePlayersNextTaps()
        {
            Start();
            int[] cards = Match("Freeze"), taken = new int[0];
            // Five pairs give the 50 energy a freeze costs; it freezes the last two hidden tiles.
            for (int i = 0; i < 5; i++) { int[] pair = Pair(cards, taken); Turn(pair[0], pair[1]); taken = taken.Concat(pair).ToArray(); }
            Until(() => MyTurn, "the player's turn");
            stage.Command("click useBooster0");
            int[] last = Pair(cards, taken);
            Until(() => output.ToString().Contains("  Tile" + last[0] + " freezes\n"), "the freeze on screen", 5f);
            Turn(last[0], last[1]);
            Assert.True(LastTurnResult.turnResult.valid);
        }

        // Whether the tile at that place shows the freeze (frozen and not thawed since).
        static bool ShowsFreeze(int place)
        {
            var log = GameplayUIReferences.Instance.gridUI.GetGrid()[place].GetComponentInChildren<CardBoosterAnimatorController>(true).GetComponent<Animator>().triggerLog;
            return log.LastIndexOf("Frozen") > log.LastIndexOf("Unfrozen");
        }

        [Fact]
        public void AfterTheOpponentFreezesThenShufflesATileThatShowsNoFreezeTurnsOver()
        {
            Start();
            int[] cards = Match();
            stage.Server.OpponentFreezesThenShuffles(id);
            // A miss: on its turn the opponent freezes and takes a pair, then shuffles.
            Turn(0, Enumerable.Range(1, cards.Length - 1).First(i => cards[i] != cards[0]));
            Until(() => Enumerable.Range(0, cards.Length).Any(ShowsFreeze), "the opponent's freeze");
            int[] frozen = Enumerable.Range(0, cards.Length).Where(ShowsFreeze).ToArray();
            Until(() => MyTurn, "the player's turn after the opponent's shuffle");
            // A tap on a tile that shows no freeze, one in a place a frozen tile left when there is one.
            GameObject[] grid = GameplayUIReferences.Instance.gridUI.GetGrid();
            int[] free = Enumerable.Range(0, cards.Length).Where(i => grid[i].GetComponent<TileScripts>().isActive && !ShowsFreeze(i)).ToArray();
            string tile = grid[free.Where(frozen.Contains).DefaultIfEmpty(free[0]).First()].name;
            int seen = output.ToString().Length;
            stage.Command("click " + tile);
            Until(() => output.ToString().Substring(seen).Contains(tile + " shows card"), tile + " turning over", 3f);
        }

        [Fact]
        public void ASecondMatchInOneRunFindsAnOpponent()
        {
            Start();
            WinMatch(Match());
            Until(Active<GoToWelcomeButtonController>, "the summary's OK");
            stage.Command("call GoToWelcomeButtonController.GoToWelcomeScene");
            Until(() => SceneManager.GetActiveScene().name == "WelcomeScene", "the welcome scene");
            stage.Run(2f);
            // The second match plays: its first pair scores on screen.
            int[] pair = Pair(Match());
            Turn(pair[0], pair[1]);
            Until(() => Text("s1") == "1", "the second match's score");
        }

        [Fact]
        public void TheOpponentsBoosterReachesTheClient()
        {
            Start();
            int[] cards = Match();
            Func<bool> shown = () => output.ToString().Contains("  the opponent uses tip\n");
            // The player misses every turn; the opponent takes pairs, and with the energy of three uses its tip, which the
            // host shows by its icon.
            while (!shown())
            {
                Until(() => MyTurn || shown(), "the opponent's tip on screen (or the player's turn)");
                if (!MyTurn) break;
                int[] left = Enumerable.Range(0, cards.Length).Where(i => GameplayUIReferences.Instance.gridUI.GetGrid()[i].GetComponent<TileScripts>().isActive).ToArray();
                Turn(left[0], left.First(i => cards[i] != cards[left[0]]));
            }
        }
    }
}
