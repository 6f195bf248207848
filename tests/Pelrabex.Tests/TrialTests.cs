/*
 * Checks trial-mode behaviour on the running game: five minutes of play show the trial screen, the
 * back key on that screen asks to exit, and ExitGame leads to the trial screen instead of exiting.
 * A bought game's trial screen returns to the previous screen. Each test starts at the title with
 * fresh storage and leaves the game at the title screen with trial mode on for the next test.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using PelrabexXna;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")]
    public class TrialTests
    {
        public TrialTests()
        {
            RunningGame.FromTitle();
            Playing.UseFreshStorage(); // leaving saves the scores and settings
        }

        [Fact]
        public void InTrialFiveMinutesShowTheTrialScreenWhoseBackKeyQuits()
        {
            Assert.True(Guide.IsTrialMode);
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("StartSinglePlayerGame", "Easy"));
            Playing.AwaitScreen("SinglePlayerGameScreen");

            // the game's own timer, five minutes on
            RunningGame.Do(g => Playing.Field<Timer>(g, "m_TrialTimer").Update(TimeSpan.FromMinutes(5.01)));
            Assert.Equal("TrialScreen", RunningGame.CurrentScreen);

            Assert.True(Playing.AsksToExit(() => Playing.Press(InputActions.SecondaryAction)));
            Playing.ShowScreen("TitleScreen");
        }

        [Fact]
        public void InTrialExitGameShowsTheTrialScreen()
        {
            // Within 2 it must not ask to exit; the trial screen should appear instead.
            Assert.False(Playing.AsksToExit(() => RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ExitGame", new string[0])), 2));
            Assert.Equal("TrialScreen", RunningGame.CurrentScreen);
            Playing.ShowScreen("TitleScreen");
        }

        [Fact]
        public void OnceBoughtTheTrialScreenGoesBackToThePreviousScreen()
        {
            Guide.IsTrialMode = false;
            try
            {
                Playing.ShowScreen("TrialScreen");
                Playing.Press(InputActions.PrimaryAction);
                Playing.AwaitScreen("TitleScreen");
            }
            finally
            {
                // Trial mode is turned back on even if the test fails, because the tests that
                // follow in this collection expect it.
                Guide.IsTrialMode = true;
            }
        }
    }
}
