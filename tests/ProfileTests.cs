using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 14's profile jobs (name, friends, Facebook, pause) through the host and the game's own code; a fresh data
    // folder each.
    [Collection("engine")]
    public class ProfileTests : IDisposable
    {
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();

        public ProfileTests() { Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir); }

        public void Dispose() { Directory.Delete(dataDir, true); }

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
    }
}
