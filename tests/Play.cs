using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the engine test classes share: a fresh data folder each (GAME_DATA_DIR, deleted after), the stage a test may
    // keep here, waits that run frames, and the match and chest steps several classes take.
    public abstract class Play : IDisposable
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter output = new StringWriter();
        protected Stage stage;
        protected string id;

        // The game's statics outlive a Stage: no boot in this process may take another test's player for its own.
        protected Play() { Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir); }

        public void Dispose()
        {
            stage?.Dispose();
            Directory.Delete(dataDir, true);
        }

        // Frames run until the condition holds, within some real seconds (the network answers on real time).
        public static void Until(Stage stage, Func<bool> condition, string what, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited for " + what);
                stage.Run(0.1f);
                Thread.Sleep(5);
            }
        }

        protected void Until(Func<bool> condition, string what, double seconds = 20) { Until(stage, condition, what + "\n" + output, seconds); }

        protected static bool Active<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>() != null; }

        protected string Text(string name) { return Player.Text(stage, name); }

        // A returning player (WelcomeTests.ReturningPlayer) on this class's stage, in WelcomeScene.
        protected void Start()
        {
            stage = new Stage(output);
            id = (string)WelcomeTests.ReturningPlayer(stage)["id"];
        }

        // Then Play and the first world, and the booster tutorial a first match opens with closed.
        protected void Search()
        {
            Start();
            stage.Command("call PlayButtonController.PlayButtonClick");
            stage.Run(1f);
            stage.Command("click WorldButton");
            Until(Active<TutorialBoosterUI>, "the booster tutorial");
            stage.Command("call TutorialBoosterUI.CloseTutorialWindow");
        }

        protected static bool MyTurn
        {
            get
            {
                return GameplayModel.Instance.canTap && MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn
                    && GameplayModel.Instance.numberOfCardsCurrentlyRevealed == 0 && !GameplayUIReferences.Instance.gridUI.ActiveRunningAnimations();
            }
        }

        // The first two tiles not taken that hold the same card.
        protected static int[] Pair(int[] cards, params int[] taken)
        {
            int a = Enumerable.Range(0, cards.Length).First(i => !taken.Contains(i));
            return new[] { a, Enumerable.Range(a + 1, cards.Length - a - 1).First(i => cards[i] == cards[a]) };
        }

        // A player back with a victory box (Player.Back) who set it unlocking and tapped it again; returns the id.
        protected static string VictoryBoxUnlocking(Stage stage)
        {
            string id = Player.Back(stage, key => stage.Server.GiveVictoryChest(key));
            Player.Click(stage, "GiftBox2");
            Player.Click(stage, "OpenBoxButton");
            stage.Run(2f);
            Player.Click(stage, "GiftBox2");
            return id;
        }

        // Each click on the open chest shows the next gift; the click after the last closes it.
        protected static void OpenChest(Stage stage)
        {
            for (int i = 0; i < 12 && WelcomeUIReferences.Instance.chestPopupRewardController.gameObject.activeSelf; i++)
                stage.Call("ChestPopupRewardController.OnChestClicked", new string[0]);
            stage.Run(2f);
        }

        protected static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
