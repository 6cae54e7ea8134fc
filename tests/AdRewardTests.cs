using System;
using System.IO;
using Host;
using Xunit;

namespace Game.Tests
{
    // Rewarded ads grant their rewards through the server's ad reward request, and the game shows them; a fresh data
    // folder each.
    [Collection("engine")]
    public class AdRewardTests : IDisposable
    {
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public AdRewardTests() { Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir); }

        public void Dispose() { Directory.Delete(dataDir, true); }

        [Fact]
        public void FreeDiamondsFromTheShopsAdSegmentThenItsCooldown()
        {
            using (var stage = new Stage(TextWriter.Null))
            {
                string id = Player.Back(stage);
                Assert.Equal("Get Free Diamonds!", Player.Text(stage, "getFreeDiamondsText"));
                Assert.True(Player.Tap(stage, "Watch AD"));
                stage.Run(2f);
                Assert.Equal("55", Player.Text(stage, "diamonds"));
                Assert.Equal(55, (int)Player.Profile(stage, id)["diamonds"]);
                Assert.Equal("ALREADY CLAIMED!", Player.Text(stage, "alreadyClaimedText"));
                Assert.Null(Player.Text(stage, "watchAdText"));
            }
        }
    }
}
