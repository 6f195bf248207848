/*
 * Drives single-player games from the menu command on the running game and checks the screen's
 * behaviour: the player's keys, the end of a game, the end of a level set, point labels and the
 * release of the sprite batch. Start issues the StartSinglePlayerGame command and waits for
 * InGame, and each test then shapes the state through the shared Games and Playing helpers before
 * it presses keys or advances time. Board edits and state reads go through RunningGame.Do and On
 * so that they run on the game's thread.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PelrabexXna;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")]
    public class SinglePlayerScreenTests
    {
        // Read on the game's thread only.
        static SinglePlayerGameScreen Screen
        {
            // It is not wrapped in RunningGame.On, so it may only be used inside lambdas that
            // already run on the game's thread, such as those passed to Do, On or RunUntil.
            get { return GameContext.GameScreenManager.CurrentScreen as SinglePlayerGameScreen; }
        }

        /// <summary>Starts a game from the menu's command, and waits out the countdown.</summary>
        static Player Start(string difficulty)
        {
            RunningGame.Do(g => new MenuItem { Tag = "cmd:StartSinglePlayerGame(" + difficulty + ")" }.SelectItem());
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen is SinglePlayerGameScreen s
                && s.GameEngine.CurrentGameState == GameState.InGame);
            return RunningGame.On(g => Screen.GameEngine.Players.First());
        }


        public SinglePlayerScreenTests()
        {
            RunningGame.FromTitle();
        }

        [Fact]
        public void ThePlayersKeysMoveTheSelectorTurnFourPiecesAndUseItems()
        {
            Player player = Start("Normal");
            // no timed adds meanwhile: turns wait while new pieces drop in
            RunningGame.Do(g => player.RulesProvider.IsPaused = true);
            RunningGame.Do(g => Games.SetBoard(player,
                ".. .. .. .. .. .. .. ..",
                ".. B. G. .. .. .. .. ..",
                ".. R. Y. .. .. .. .. .."));
            // A second of play lets the new board settle before any key is read.
            RunningGame.RunFor(1);
            InputMapping keys = InputManager.DefaultMapping;

            PressedInput.Press(keys, InputActions.MoveSelectorRight);
            PressedInput.Press(keys, InputActions.MoveSelectorDown);
            PressedInput.Press(keys, InputActions.PrimaryAction);
            // After moving from (0, 0) to (1, 1), a clockwise turn puts R at (1, 1), B at (2, 1),
            // G at (2, 2) and Y at (1, 2); the cells are read going round the square.
            Assert.Equal("R. B. G. Y.", RunningGame.On(g => string.Join(" ",
                player.GameBoard[1, 1].PieceName.Substring(0, 1) + ".", player.GameBoard[2, 1].PieceName.Substring(0, 1) + ".",
                player.GameBoard[2, 2].PieceName.Substring(0, 1) + ".", player.GameBoard[1, 2].PieceName.Substring(0, 1) + ".")));

            PressedInput.Press(keys, InputActions.SecondaryAction);
            // The secondary key turns the square back, so blue returns to (1, 1).
            Assert.StartsWith("Blue", RunningGame.On(g => player.GameBoard[1, 1].PieceName));

            // the player starts with one of each item; a bomb goes off under the selector after its fuse
            PressedInput.Press(keys, InputActions.UseBomb);
            Assert.False(RunningGame.On(g => player.Items.HasItem(Pelrabex.PowerUpEnum.Bomb)));
            RunningGame.RunUntil(() => player.GameBoard[1, 1] == null && player.GameBoard[2, 2] == null, 10);

            // Unpausing first means that the pause seen after UseTimeStop can only come from the
            // time stop.
            RunningGame.Do(g => player.RulesProvider.IsPaused = false);
            PressedInput.Press(keys, InputActions.UseTimeStop);
            Assert.True(RunningGame.On(g => player.RulesProvider.IsPaused));

            PressedInput.Press(keys, InputActions.UseAirstrike);
            Assert.False(RunningGame.On(g => player.Items.HasItem(Pelrabex.PowerUpEnum.Airstrike)));

            PressedInput.Press(keys, InputActions.DelaySolves);
            Assert.True(RunningGame.On(g => player.IsDelayingSolves));

        }

        [Theory]
        [InlineData("Normal", 0, "TitleScreen")]
        [InlineData("Normal", 500000, "TopScoresScreen")]
        public void AFullBoardEndsTheGameAndLeadsToTopScoresOnlyWhenRanked(string difficulty, int points, string next)
        {
            Player player = Start(difficulty);
            // FullBoardButLast leaves room for one more piece, so the next timed add fills the
            // board; 0 points leads back to the title, while 500000 points ranks and leads to the
            // top scores.
            RunningGame.Do(g => { player.PointTotal = points; Games.SetBoard(player, Games.FullBoardButLast()); });
            RunningGame.RunUntil(() => Screen.IsGameOver, 10);

            // The game-over display reads the menu mapping, so the back key is pressed through it.
            PressedInput.Press(InputManager.MenuMapping, InputActions.SecondaryAction);
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == next, 10);
        }

        [Fact]
        public void ATrainingGameGoesOnWhenTheBoardIsFull()
        {
            Player player = Start("NormalTraining");
            RunningGame.Do(g => Games.SetBoard(player, Games.FullBoardButLast()));
            RunningGame.RunFor(3);

            Assert.False(RunningGame.On(g => Screen.IsGameOver));
            // 64 pieces means the board filled completely, yet the training game did not end.
            Assert.Equal(64, RunningGame.On(g => Games.CountPieces(player.GameBoard)));
        }

        [Fact]
        public void TheLastLevelShowsTheCongratulationsAndThenTheWinScreen()
        {
            Player player = Start("Easy");
            // the Easy set's two levels pass at once, with no pieces added meanwhile
            RunningGame.Do(g => player.RulesProvider.IsPaused = true);
            // Each 20-second update carries the engine past one level, so two updates finish the
            // Easy set.
            RunningGame.Do(g => ((Pelrabex.SinglePlayerGame)Screen.GameEngine).UpdateGameEngine(TimeSpan.FromSeconds(20)));
            RunningGame.Do(g => ((Pelrabex.SinglePlayerGame)Screen.GameEngine).UpdateGameEngine(TimeSpan.FromSeconds(20)));
            RunningGame.RunUntil(() => Screen.IsCongratulating, 5);
            // Half a second more runs before the key press, while the congratulations are showing.
            RunningGame.RunFor(0.5);

            PressedInput.Press(InputManager.MenuMapping, InputActions.SecondaryAction);
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "YouWinScreen", 10);
        }

        [Fact]
        public void AGroupsLabelsStayOnTheBoardWhenItsManyCutOffGroupsShowAsOne()
        {
            Start("Normal");
            // One piece at (3, 7) puts the group's label at the board's bottom row, where a label
            // would most easily fall off the screen.
            var group = new PieceGroup(1);
            group.AddPiece(null, 3, 7);
            // The six cut-off subgroups have ids 2 to 7 and 2000 points each; one label for the
            // group and one for all six together make the two labels awaited below.
            var cutOff = Enumerable.Range(2, 6).Select(id => new SolvedGroupInfo(new PieceGroup(id), 2000)).ToArray();
            GameBoardControl board = RunningGame.On(g => Playing.Field<PlayerControlBase>(Screen, "m_PlayerControl").GameBoardControl);
            var labels = Playing.Field<System.Collections.Generic.List<LabelControl>>(board, "m_PointLabels");
            RunningGame.Do(g => board.OnPlayerGroupAndSubGroupsSolved(null, new GroupAndSubGroupsDestroyedEventArgs(new SolvedGroupInfo(group, 600), cutOff)));
            RunningGame.RunUntil(() => labels.Count == 2, 5);
            // Each label's bottom edge, its Y position plus its height, must lie between 0 and
            // 950.
            Assert.All(RunningGame.On(g => labels.ToArray()), l => Assert.InRange(l.Position.Y + l.Size.Y, 0, 950));
        }

        [Fact]
        public void AGamesScreenLetsGoOfItsSpriteBatchWhenTheNextGameTakesItsPlace()
        {
            Start("Normal");
            // The private spriteBatch field is read by reflection from the first game's screen
            // before the second game replaces it.
            var batch = RunningGame.On(g => Playing.Field<Microsoft.Xna.Framework.Graphics.SpriteBatch>(Screen, "spriteBatch"));
            Start("Normal");
            Assert.True(batch.IsDisposed);
        }
    }
}
