using SelbeVan.Xna;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")]
    public class BootTests
    {
        [Fact]
        public void TheGameBootsThroughTheCompanyLogoToTheTitleAndItsMainMenu()
        {
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "CompanyLogoScreen");
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen");
            Assert.True(RunningGame.On(g => UIControlLoader.Contains("MainMenu")));
        }
    }
}
