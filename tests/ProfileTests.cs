using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // Profile jobs (the local save on a Facebook connect, friends, notifications on pause in another language) through
    // the host and the game's own code; a fresh data folder each.
    [Collection("engine")]
    public class ProfileTests : Play
    {
        [Fact]
        public void ChoosingTheLocalSaveOnAFacebookConnectConnectsAndKeepsItsName()
        {
            using (var stage = new Stage(output))
            {
                // The Facebook user already plays on another profile: the connect asks which save to keep.
                string id = Player.Back(stage, key =>
                {
                    Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-fb", ["name"] = "Other" });
                    Player.Post(stage, "profile/connect/eu-west-1-fb/facebook/100000000000001");
                });
                Player.ConnectFacebook(stage);
                Player.Click(stage, "selectLocalSaveButton");
                stage.Run(3f);
                Assert.Equal("CONNECTED", Player.Text(stage, "DisconnectButtonText"));
                Assert.Null(Player.Text(stage, "ConnectButtonText"));
                Assert.Equal("Shopper", (string)Player.Profile(stage, id)["name"]);
                Assert.Equal("Shopper", Player.Text(stage, "username"));
            }
        }

        [Fact]
        public void AfterAFacebookConnectTheFriendsButtonShowsTheFriendsWhoPlay()
        {
            using (var stage = new Stage(output))
            {
                // The local Facebook user's friends who play are the server's data; a stranger plays too.
                Player.Back(stage, key =>
                {
                    Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-stranger", ["name"] = "Zed" });
                    Player.Post(stage, "profile/connect/eu-west-1-stranger/facebook/100000000000009");
                });
                Player.ConnectFacebook(stage);
                Assert.Null(Player.Text(stage, "friendName"));
                // Shown a second time, the list still holds each friend once.
                for (int shown = 0; shown < 2; shown++)
                {
                    Player.Click(stage, "friendsButton");
                    stage.Run(1f);
                    Assert.Equal(new[] { "Emma", "Level: 3", "Liam", "Level: 5" }, stage.Texts().Where(t => t.Key == "friendName" || t.Key == "friendLevel").Select(t => t.Value));
                }
            }
        }

        [Fact]
        public void InAnotherLanguagePausingSchedulesTheNotificationsWithTheirEnglishTextsAndResumingCancelsThem()
        {
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                stage.Command("call MainButtonsWelcomeScene.OnSettingsButtonClicked");
                stage.Command("click Deutsch");
                Assert.Equal("de", I2.Loc.LocalizationManager.CurrentLanguageCode);
                var device = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(device);
                try
                {
                    stage.Command("pause");
                    Assert.Contains("Your cards miss you! Come back for a match.", device.ToString());
                    Assert.Contains("It has been a while! Come back and play.", device.ToString());
                    device.GetStringBuilder().Clear();
                    stage.Command("resume");
                    Assert.Equal("[Notification] all cancelled", device.ToString().Trim());
                }
                finally { Console.SetOut(console); }
            }
        }
    }
}
