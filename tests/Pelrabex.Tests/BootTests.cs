/*
 * Checks on the running game that the first three distinct screens shown are loading, company logo
 * and title, in that order, and that the main menu is loaded.
 */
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
            Assert.Equal(new[] { "LoadingScreen", "CompanyLogoScreen", "TitleScreen" }, RunningGame.ScreensShown.Distinct().Take(3));
            Assert.True(RunningGame.On(g => UIControlLoader.Contains("MainMenu")));
        }
    }
}
