/*
 * Each test makes its own Stage inside a using block with output discarded, and the local stage
 * shadows Play's field, so only helpers that take a Stage work here. Players come from
 * Player.Back, sometimes with a victory chest given on the server before the boot. Taps go by
 * object name, chests are clicked through by OpenChest, and screen texts are compared with the
 * server's profile. Player.Later moves the server's and the game's clocks forward together so a
 * timed box unlocks without real waiting.
 */
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // WelcomeScene's gift boxes (tutorial, daily, a victory box on its timer) and the ad speed-up; a fresh data folder each.
    [Collection("engine")]
    public class GiftTests : Play
    {
        [Fact]
        public void TheTutorialBoxOpensAtOnceAndGivesItsGifts()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                Assert.Equal("OPEN", Player.Text(stage, "ready"));
                Player.Click(stage, "GiftBox1");
                stage.Run(2f);
                Assert.Equal("4", Player.Text(stage, "counterText"));
                Assert.Equal("Open your special reward!", Player.Text(stage, "firstChestText"));
                OpenChest(stage);
                JObject profile = Player.Profile(stage, id);
                Assert.Empty(profile["box"]["slots"]);
                Assert.Equal(600, (int)profile["coins"]);
                Assert.Equal("600", Player.Text(stage, "coins"));
            }
        }

        [Fact]
        public void TheDailyBoxOpensOnceADay()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                // Called directly with no arguments. The second call below on the same day must
                // leave the popup closed and the coins unchanged on both screen and server.
                stage.Call("RewardUI.OpenDailyGiftBoxButton", new string[0]);
                stage.Run(2f);
                OpenChest(stage);
                stage.Call("RewardUI.OpenDailyGiftBoxButton", new string[0]);
                stage.Run(2f);
                Assert.False(WelcomeUIReferences.Instance.chestPopupRewardController.gameObject.activeSelf);
                Assert.Equal("540", Player.Text(stage, "coins"));
                Assert.Equal("52", Player.Text(stage, "diamonds"));
                Assert.Equal(540, (int)Player.Profile(stage, id)["coins"]);
            }
        }

        [Fact]
        public void AVictoryBoxUnlocksOnItsTimerThenOpens()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                // The chest is given through the callback before the boot, so the boot already
                // sees it.
                string id = Player.Back(stage, key => stage.Server.GiveVictoryChest(key));
                Assert.Equal("30m", Player.Text(stage, "timeText").Trim());
                Player.Click(stage, "GiftBox2");
                Player.Click(stage, "OpenBoxButton");
                stage.Run(2f);
                Assert.Equal("OPEN NOW!", Player.Text(stage, "openNowText"));
                // First throws if there is no victory slot; a non-zero date shows unlocking has
                // started.
                Assert.NotEqual(0, (int)Player.Profile(stage, id)["box"]["slots"].First(b => (string)b["type"] == "victory")["date"]);
                // 1805 seconds is just past the 30m shown above, which is 1800 seconds.
                Player.Later(1805);
                stage.Run(2f);
                // Counts every ready label reading OPEN; the unlocked victory box makes it two.
                Assert.Equal(2, stage.Texts().Count(t => t.Key == "ready" && t.Value == "OPEN"));
                Player.Click(stage, "GiftBox2");
                stage.Run(2f);
                OpenChest(stage);
                JObject profile = Player.Profile(stage, id);
                Assert.Single(profile["box"]["slots"]);
                Assert.Equal(560, (int)profile["coins"]);
            }
        }

        [Fact]
        public void AWatchedAdSpeedsUpAnUnlockingBox()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = VictoryBoxUnlocking(stage);
                Assert.Equal("Speed-up", Player.Text(stage, "adsSpeedUpButtonText"));
                Player.Click(stage, "speedupButton");
                stage.Run(3f);
                // StartsWith because seconds follow the minutes in the countdown text.
                Assert.StartsWith("22m", Player.Text(stage, "countdownTimeText"));
                JObject box = (JObject)Player.Profile(stage, id)["box"]["slots"].First(b => (string)b["type"] == "victory");
                Assert.Equal(1, (int)box["speedUp"]);
            }
        }
    }
}
