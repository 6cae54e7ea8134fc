using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // Issue 14's profile jobs (name, friends, Facebook, pause) through the host and the game's own code; a fresh data
    // folder each.
    [Collection("engine")]
    public class ProfileTests : Play
    {
        [Fact]
        public void TheHeaderShowsThePlayersNameAndTheFacebookNameAfterAConnect()
        {
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                Assert.Equal("Shopper", Player.Text(stage, "username"));
                stage.Command("call OpenFacebookPanel.Open");
                stage.Command("call FacebookConnectionPopup.Connect");
                stage.Run(3f);
                Assert.Equal("Local Player", Player.Text(stage, "username"));
            }
        }

        [Fact]
        public void ChoosingTheLocalSaveOnAFacebookConnectKeepsItsName()
        {
            using (var stage = new Stage(output))
            {
                // The Facebook user already plays on another profile: the connect asks which save to keep.
                string id = Player.Back(stage, key =>
                {
                    Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-fb", ["name"] = "Other" });
                    Player.Post(stage, "profile/connect/eu-west-1-fb/facebook/100000000000001");
                });
                stage.Command("call OpenFacebookPanel.Open");
                stage.Command("call FacebookConnectionPopup.Connect");
                stage.Run(2f);
                Player.Click(stage, "selectLocalSaveButton");
                stage.Run(3f);
                Assert.Equal("Shopper", (string)Player.Profile(stage, id)["name"]);
                Assert.Equal("Shopper", Player.Text(stage, "username"));
            }
        }

        [Fact]
        public void TheFriendsButtonShowsARowPerFriendWhoPlays()
        {
            using (var stage = new Stage(output))
            {
                // The player's Facebook user has three friends; two play (the server's data), the third starts now.
                Player.Back(stage, key =>
                {
                    Player.Post(stage, "profile/connect/" + key + "/facebook/100000000000001");
                    Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-friend", ["name"] = "Mia" });
                    Player.Post(stage, "profile/connect/eu-west-1-friend/facebook/100000000000004");
                    Player.Post(stage, "profile", new JObject { ["id"] = "eu-west-1-stranger", ["name"] = "Zed" });
                    Player.Post(stage, "profile/connect/eu-west-1-stranger/facebook/100000000000009");
                });
                Assert.Null(Player.Text(stage, "friendName"));
                Player.Click(stage, "friendsButton");
                stage.Run(1f);
                Assert.Equal(new[] { "Emma", "Level: 3", "Liam", "Level: 5", "Mia", "Level: 1" }, stage.Texts().Where(t => t.Key == "friendName" || t.Key == "friendLevel").Select(t => t.Value));
            }
        }

        [Fact]
        public void AfterAFacebookConnectTheFriendsButtonShowsTheFriendsTheServerHolds()
        {
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                stage.Command("call OpenFacebookPanel.Open");
                stage.Command("call FacebookConnectionPopup.Connect");
                stage.Run(3f);
                Player.Click(stage, "friendsButton");
                stage.Run(1f);
                Assert.Equal(new[] { "Emma", "Level: 3", "Liam", "Level: 5" }, stage.Texts().Where(t => t.Key == "friendName" || t.Key == "friendLevel").Select(t => t.Value));
            }
        }

        [Fact]
        public void PausingSchedulesTheNotificationsWithTheirTextsAndResumingCancelsThem()
        {
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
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

        [Fact]
        public void InAnotherLanguagePausingSchedulesTheNotificationsWithTheirEnglishTexts()
        {
            using (var stage = new Stage(output))
            {
                Player.Back(stage);
                stage.Command("call MainButtonsWelcomeScene.OnSettingsButtonClicked");
                stage.Command("click Deutsch");
                var device = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(device);
                try
                {
                    stage.Command("pause");
                    Assert.Contains("Your cards miss you! Come back for a match.", device.ToString());
                }
                finally { Console.SetOut(console); }
            }
        }
    }
}
