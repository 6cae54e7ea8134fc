using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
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

        // A returning player (Player.ReturningPlayer, Alice) on this class's stage, in WelcomeScene.
        protected void Start()
        {
            stage = new Stage(output);
            id = (string)Player.ReturningPlayer(stage)["id"];
        }

        // From WelcomeScene: Play and the first world (the booster tutorial a first match opens with, closed), the booster
        // options tapped by name once they show, then Start; returns the deal once it is the player's turn.
        protected int[] Match(params string[] options)
        {
            stage.Command("call PlayButtonController.PlayButtonClick");
            stage.Run(1f);
            stage.Command("click WorldButton");
            Until(() => Active<TutorialBoosterUI>() || Text("p2Name") == "Charlie", "the search");
            if (Active<TutorialBoosterUI>()) stage.Command("call TutorialBoosterUI.CloseTutorialWindow");
            Until(() => Text("p2Name") == "Charlie", "an opponent");
            foreach (string option in options.Append("Start")) Until(() => stage.Click(option), option);
            int[] cards = null;
            Until(() => (cards = stage.Server.Cards(id)) != null && MyTurn, "the deal");
            return cards;
        }

        // One turn of the player's: two taps by tile name, then the server's judgement.
        protected void Turn(int a, int b)
        {
            Until(() => MyTurn, "the player's turn");
            stage.Command("click Tile" + a);
            stage.Command("click Tile" + b);
            Until(() => LastTurnResult.turnResult?.cards.secondCard?.index == b, "the turn of " + a + "," + b);
        }

        // The player takes every pair of the deal, then the summary loads.
        protected void WinMatch(int[] cards)
        {
            for (int[] taken = new int[0]; taken.Length < cards.Length; taken = taken.Concat(Pair(cards, taken)).ToArray())
                Turn(Pair(cards, taken)[0], Pair(cards, taken)[1]);
            Until(() => SceneManager.GetActiveScene().name == "SummaryScene", "the summary");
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

        // A player with a victory box unlocking (VictoryBoxUnlocking) who opened it now for its diamonds; returns the id.
        protected static string VictoryBoxOpenedNow(Stage stage)
        {
            string id = VictoryBoxUnlocking(stage);
            Player.Click(stage, "OpenBoxButton");
            stage.Run(2f);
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

    // Steps on a stage: players made through the server's routes, what is on screen, taps.
    static class Player
    {
        static readonly HttpClient http = new HttpClient();

        // A player who finished the tutorial, made through the server's routes as the client makes one (POST profile,
        // tutorial complete) under the identity the Cognito stand-in keeps; `before` may use more routes with the
        // player's id. Then the boot, which takes them to WelcomeScene. Returns the profile the server holds.
        public static JObject ReturningPlayer(Stage stage, string name = "Alice", Action<string> before = null)
        {
            string id = "eu-west-1:" + Guid.NewGuid();
            PlayerPrefs.SetString("CognitoIdentity:eu-west-1:IDENTITY_POOL_ID", id);
            PlayerPrefs.Save();
            id = id.Replace(':', '-');
            Post(stage, "profile", new JObject { ["id"] = id, ["name"] = name });
            Post(stage, id + "/tutorial/main/complete");
            before?.Invoke(id);
            BootInto(stage, "WelcomeScene");
            stage.Run(2f);
            JObject profile = Profile(stage, id);
            profile["id"] = id;
            return profile;
        }

        // A player back after the tutorial and a first match (both tutorial parts done): a returning player named
        // Shopper, with the booster tutorial done too; in WelcomeScene. Returns the id.

        public static string Back(Stage stage, Action<string> before = null)
        {
            string key = (string)ReturningPlayer(stage, "Shopper", id =>
            {
                Post(stage, id + "/tutorial/booster/complete");
                before?.Invoke(id);
            })["id"];
            stage.Run(1f);
            return key;
        }

        // The boot, then frames until that scene is active (within 30 seconds of game time).
        public static void BootInto(Stage stage, string scene)
        {
            stage.Boot();
            for (int i = 0; i < 30 && SceneManager.GetActiveScene().name != scene; i++) stage.Run(1f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        // The Facebook popup opened and its connect pressed (the local Facebook user), then the answers waited for.
        public static void ConnectFacebook(Stage stage)
        {
            stage.Command("call OpenFacebookPanel.Open");
            stage.Command("call FacebookConnectionPopup.Connect");
            stage.Run(3f);
        }

        public static JObject Profile(Stage stage, string key) { return (JObject)Get(stage, "profile/" + key)["data"]; }

        public static JObject Post(Stage stage, string route, JObject body = null)
        {
            var content = new StringContent(body == null ? "" : body.ToString(), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(Url(stage, route), content).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Get(Stage stage, string route) { return JObject.Parse(http.GetStringAsync(Url(stage, route)).Result); }

        public static void Delete(Stage stage, string route) { http.DeleteAsync(Url(stage, route)).Wait(); }

        static string Url(Stage stage, string route) { return "http://127.0.0.1:" + stage.Server.Port + "/" + Application.version + "/gs/0.1/" + route; }

        /// <summary>The texts on screen under that name (every text on screen when no name is given).</summary>
        public static string[] Texts(Stage stage, string name = null)
        {
            return stage.Texts().Where(t => name == null || t.Key == name).Select(t => t.Value).ToArray();
        }

        /// <summary>The text on screen under that name (the first starting so, when given).</summary>
        public static string Text(Stage stage, string name, string start = "")
        {
            return Texts(stage, name).FirstOrDefault(t => t.StartsWith(start));
        }

        public static void Click(Stage stage, string name)
        {
            Assert.True(stage.Click(name), name);
            stage.Run(0.1f);
        }

        /// <summary>A tap on a text on screen: the Button it lies on takes it, as Unity's event system passes a click up.</summary>
        public static bool Tap(Stage stage, string text)
        {
            TMPro.TMP_Text shown = UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().FirstOrDefault(t => t.text.Trim() == text);
            for (Transform t = shown == null ? null : shown.transform; t != null; t = t.parent)
            {
                UnityEngine.UI.Button button = t.GetComponent<UnityEngine.UI.Button>();
                if (button == null) continue;
                button.onClick.Invoke();
                stage.Run(1f);
                return true;
            }
            return false;
        }

        /// <summary>Time passes (for the server and for the game's clock, which follows the server's).</summary>
        public static void Later(int seconds)
        {
            GameServer.Server.ClockSkew += seconds;
            TimeHelper.SyncTimeStampWithServer(TimeHelper.GetCurrentUtcTimeStamp(true) + GameServer.Server.ClockSkew);
        }
    }
}
