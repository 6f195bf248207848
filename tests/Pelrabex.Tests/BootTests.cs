using System.Linq;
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
            // Other tests may have run first: the game notes each screen it switches to.
            RunningGame.RunUntil(() => RunningGame.ScreensShown.SkipWhile(name => name != "CompanyLogoScreen").Contains("TitleScreen"), 60);
            Assert.True(RunningGame.On(g => UIControlLoader.Contains("MainMenu")));
        }
    }
}
