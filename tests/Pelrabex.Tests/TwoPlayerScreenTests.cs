/*
 * Runs a two-player match in the live game and checks what crosses between the players: a large
 * green group drops penalty pieces on the other board, a bomb shows a note on the shared screen,
 * and one full board ends the game for both. A second test checks that the background keeps moving
 * while only player one has stopped time. Game state is read and changed through RunningGame
 * calls, and private fields are reached by name through Playing.Field.
 */
using System.Linq;
using Pelrabex;
using PelrabexXna;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Sharing an xUnit collection keeps these tests from running in parallel with others that
    /// drive the same game.
    /// </summary>
    [Collection("RunningGame")]
    public class TwoPlayerScreenTests
    {
        public TwoPlayerScreenTests()
        {
            // xUnit builds a new instance for each test, so every test starts from this call.
            RunningGame.FromTitle();
        }

        // Read on the game's thread only.
        static TwoPlayerGameScreen Screen
        {
            // The as-cast yields null while any other screen is current, which the wait conditions
            // below check for.
            get { return GameContext.GameScreenManager.CurrentScreen as TwoPlayerGameScreen; }
        }

        /// <summary>
        /// Returns the first note with this exact message, looking in the queue before the one on
        /// display, or null if neither has it.
        /// </summary>
        static Note ShownOrQueuedNote(string message)
        {
            var notes = Playing.Field<NotificationControl>(Screen, "m_NotifierControl");
            var queued = Playing.Field<System.Collections.Generic.List<NoteInstance>>(notes, "m_NoteQueue");
            var shown = Playing.Field<Note>(notes, "m_CurrentNote");
            // Null entries, such as an empty current note, are skipped.
            return queued.Cast<Note>().Concat(new[] { shown }).FirstOrDefault(n => n != null && n.Message == message);
        }

        [Fact]
        public void WhatOnePlayerDoesReachesTheOtherAndOneFullBoardEndsTheGameForBoth()
        {
            // Selecting a menu item tagged with the start command opens the two-player game.
            RunningGame.Do(g => new MenuItem { Tag = "cmd:StartTwoPlayerGame()" }.SelectItem());
            RunningGame.RunUntil(() => Screen != null && Screen.GameEngine.CurrentGameState == GameState.InGame);
            Player one = RunningGame.On(g => Screen.GameEngine.Players.ElementAt(0));
            Player two = RunningGame.On(g => Screen.GameEngine.Players.ElementAt(1));
            RunningGame.Do(g =>
            {
                // Both players stay paused while the boards are laid; player two stays paused
                // until its board is filled.
                one.RulesProvider.IsPaused = two.RulesProvider.IsPaused = true;
                // Laid with no rows, so a count of two pieces later means only the penalty pieces.
                Games.SetBoard(two);
                // The five plus three green pieces make the group of eight.
                Games.SetBoard(one,
                    "G. R. G. G. G. G. .. ..",
                    "G. G. .. .. .. G. .. ..");
            });
            RunningGame.RunFor(1);

            // player one's turn makes a group of eight green: two penalty pieces fall on player two
            PressedInput.Press(InputManager.DefaultMapping, InputActions.PrimaryAction);
            RunningGame.RunUntil(() => Games.CountPieces(two.GameBoard) == 2, 5);

            // player one's bomb is noted on the shared screen
            PressedInput.Press(InputManager.DefaultMapping, InputActions.UseBomb);
            // The note may already be on display or still waiting in the queue, so both are
            // searched.
            RunningGame.RunUntil(() => ShownOrQueuedNote("Kaboom!") != null, 10);

            // player two's board fills: the game is over for both
            RunningGame.Do(g =>
            {
                Games.SetBoard(two, Games.FullBoardButLast());
                // Unpausing lets player two's play fill the last cell.
                two.RulesProvider.IsPaused = false;
            });
            RunningGame.RunUntil(() => Screen.IsGameOver, 10);
            // Neither player may still be running once the screen reports game over.
            Assert.False(RunningGame.On(g => one.RulesProvider.IsRunning || two.RulesProvider.IsRunning));

            PressedInput.Press(InputManager.MenuMapping, InputActions.PrimaryAction);
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 10);
        }

        [Fact]
        public void TheBackgroundMovesOnWhileOnlyPlayerOneHasStoppedTime()
        {
            RunningGame.Do(g => new MenuItem { Tag = "cmd:StartTwoPlayerGame()" }.SelectItem());
            RunningGame.RunUntil(() => Screen != null && Screen.GameEngine.CurrentGameState == GameState.InGame);
            PressedInput.Press(InputManager.DefaultMapping, InputActions.UseTimeStop);
            // Reads how long the left background has been alive, through its private fields.
            System.Func<System.TimeSpan> alive = () => RunningGame.On(g => Playing.Field<BackgroundSet>(Playing.Field<LevelBackgroundSection>(
                Playing.Field<LevelBackground>(Screen, "m_LevelBackground"), "m_LeftPart"), "m_CurrentBackground").BackgroundSystem.CurrentTimeAlive);
            System.TimeSpan before = alive();
            RunningGame.RunFor(0.5);
            Assert.True(RunningGame.On(g => Playing.Field<PlayerControlBase>(Screen, "m_PlayerControl1").IsTimeStopped));
            // The background's time grew even though player one's control reports time stopped.
            Assert.True(alive() > before);
        }
    }
}
