using Host;
using Xunit;

namespace Game.Tests
{
    // The boot job through the host's scene building and the game's own code, on a fresh data folder each.
    [Collection("engine")]
    public class BootTests : Play
    {
        [Fact]
        public void NewPlayerBootsIntoTheTutorial()
        {
            using (var stage = new Stage(output))
            {
                // BootInto runs up to 30 one-second frames, then asserts the scene.
                Player.BootInto(stage, "TutorialScene");
            }
        }

        [Fact]
        public void MaintenanceShowsItsPopupAndGoesNoFurther()
        {
            using (var stage = new Stage(output))
            {
                // This is set before Boot so the server's first answers already carry it.
                stage.Server.Maintenance = "Back soon";
                stage.Boot();
                stage.Run(10f);
                Assert.Equal("LoginScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Contains(NativePopupBoard.Open, p => p.title == "Info");
            }
        }

        [Fact]
        public void AForcedUpdateShowsItsPopupAndGoesNoFurther()
        {
            using (var stage = new Stage(output))
            {
                stage.Server.ForceUpdate = true;
                stage.Boot();
                stage.Run(10f);
                Assert.Equal("LoginScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Contains(NativePopupBoard.Open, p => p.title == "Game outdated");
            }
        }
    }
}
