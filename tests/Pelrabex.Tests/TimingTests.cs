/*
 * Checks time-driven rules by advancing single-player games built through the Games helpers: timed
 * piece adds, the game ending on a full board, level changes and completion of the level set.
 * NewSinglePlayer's setup callback subscribes to events before the game starts. SetBoard with no
 * rows empties the board, which keeps a game from filling up while its level timer runs.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Pelrabex.Tests.Games;

namespace Pelrabex.Tests
{
    public class TimingTests
    {
        [Fact]
        public void TimedAddsFillTheBoardAndAFullBoardEndsTheGame()
        {
            var ended = new List<Player>();
            var game = NewSinglePlayer(g => g.GameEnded += (s, e) => ended.Add(e.DeadPlayer));
            var board = game.PlayerAt().GameBoard;
            int atStart = CountPieces(board);
            // The game starts with some pieces, but not a full board of 64.
            Assert.InRange(atStart, 1, 63);

            Run(game, 2.05);
            // Two pieces are added in the first 2.05 seconds.
            Assert.Equal(atStart + 2, CountPieces(board));

            // The run stops as soon as GameEnded fires, or after 120 seconds at most.
            Run(game, 120, () => ended.Count > 0);
            Assert.Equal(new[] { game.PlayerAt() }, ended);
            Assert.Equal(64, CountPieces(board));

            // the game stays over: no more adds, no second ending
            Run(game, 5);
            Assert.Single(ended);
        }

        [Fact]
        public void LevelTimerChangesLevelAndTheLastLevelCompletesTheSet()
        {
            int changed = 0, completed = 0, ended = 0;
            var game = NewSinglePlayer();
            game.LevelChanged += (s, e) => changed++;
            game.LevelSetCompleted += (s, e) => completed++;
            game.GameEnded += (s, e) => ended++;
            SetBoard(game.PlayerAt());
            Assert.Equal("Level 1", game.CurrentLevel.LevelName);

            // At 19.5 seconds the level has not yet changed, and at 20.5 seconds it has.
            Run(game, 19.5);
            Assert.Equal(0, changed);

            Run(game, 1);
            Assert.Equal(1, changed);
            Assert.Equal("Level 2", game.CurrentLevel.LevelName);
            Assert.Equal(0, completed);

            // The second level is this set's last, so when its time runs out the set completes,
            // with no further level change and no game end.
            Run(game, 20);
            Assert.Equal(1, changed);
            Assert.Equal(1, completed);
            Assert.Equal(0, ended);
        }

        [Fact]
        public void AStartingLevelPastTheLevelSetStartsItsLastLevel()
        {
            // Starting level 3 is past the end of a two-level set, so the game starts at that
            // set's last level.
            var game = NewSinglePlayer(g => g.StartingLevel = 3);

            Assert.Equal("Level 2", game.CurrentLevel.LevelName);
        }

        [Theory]
        [InlineData(DifficultyLevel.Easy, 2)]
        [InlineData(DifficultyLevel.Normal, 3)]
        [InlineData(DifficultyLevel.Hard, 3)]
        public void EachShippedLevelSetPlaysThroughEveryLevel(DifficultyLevel difficulty, int levels)
        {
            var names = new List<string>();
            bool completed = false;
            var game = NewSinglePlayer(g =>
            {
                // Because this handler is attached before the game starts, it also records the
                // first level, which the test above, subscribing afterwards, does not count.
                g.LevelChanged += (s, e) => names.Add(g.CurrentLevel.LevelName);
                g.LevelSetCompleted += (s, e) => completed = true;
            }, difficulty);

            // The board is emptied every 10 seconds so that timed adds cannot end the game; the
            // names.Count bound stops the loop if more levels play than expected.
            while (!completed && names.Count <= levels)
            {
                SetBoard(game.PlayerAt());
                Run(game, 10);
            }

            Assert.Equal(Enumerable.Range(1, levels).Select(n => "Level " + n), names);
        }
    }
}
