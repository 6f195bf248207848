/*
 * Checks the solving rules on games built directly through the Games helpers, without the running
 * game. Each test sets a board, then triggers a check or a turn and reads the scores, the pieces
 * left and the events raised. The expected totals agree with 100 points for each of the first six
 * pieces in a group and 600 for each piece beyond: seven pieces give 1200, and ten give 3000.
 * Cut-off subgroups add 1000 each, turns take the square whose top-left cell is given, and the
 * line-sum solver keeps each line as its own group.
 */
using System.Collections.Generic;
using SelbeVan.Common;
using Xunit;
using static Pelrabex.Tests.Games;

namespace Pelrabex.Tests
{
    public class SolvingTests
    {
        [Fact]
        public void GroupOfSixOrMoreIsSolvedAndScored()
        {
            var game = NewSinglePlayer();
            var player = game.PlayerAt();
            var solved = new List<int>();
            player.GroupSolved += (s, e) => solved.Add(e.SolvedGroup.Group.Count);
            // seven blues joined through a blue-green piece; five reds stay a group too small
            SetBoard(player,
                ".. .. .. .. .. .. .. ..",
                "B. B. B. BG B. B. B. ..",
                ".. .. .. .. .. .. .. ..",
                "R. R. R. R. R. .. .. ..");

            player.CheckForSolvedPieces();

            Assert.Equal(new[] { 7 }, solved);
            // Seven pieces score 1200 points: 6 × 100, plus 600 for the seventh.
            Assert.Equal(6 * 100 + 600, player.PointTotal);
            for (int x = 0; x < 7; x++)
                Assert.Null(player.GameBoard[x, 1]);
            // Only the five reds are left, because a group of five is not solved.
            Assert.Equal(5, CountPieces(player.GameBoard));
        }

        [Fact]
        public void CommandPieceTurnsClockwiseOnPrimaryAndCounterClockwiseOnSecondary()
        {
            var game = NewSinglePlayer();
            var player = game.PlayerAt();
            SetBoard(player,
                ".. .. .. .. .. .. .. ..",
                ".. .. .. .. .. .. .. ..",
                ".. .. .. R. G. .. .. ..",
                ".. .. .. Y. P. .. .. ..");
            var b = player.GameBoard;
            IGamePiece r = b[3, 2], g = b[4, 2], y = b[3, 3], p = b[4, 3];

            // (3, 2) is the square's top-left cell; a clockwise turn moves r to (4, 2), g to (4,
            // 3), p to (3, 3) and y to (3, 2).
            player.CurrentPieceMover.CommandPieceActivated(game, player, 3, 2, PieceActivationType.Primary);
            Assert.Equal(new[] { y, r, p, g }, new[] { b[3, 2], b[4, 2], b[3, 3], b[4, 3] });

            // a counter-clockwise turn undoes the clockwise one
            player.CurrentPieceMover.CommandPieceActivated(game, player, 3, 2, PieceActivationType.Secondary);
            Assert.Equal(new[] { r, g, y, p }, new[] { b[3, 2], b[4, 2], b[3, 3], b[4, 3] });
        }

        [Fact]
        public void TurnThatCompletesAGroupSolvesIt()
        {
            var game = NewSinglePlayer();
            var player = game.PlayerAt();
            SetBoard(player,
                ".. .. .. .. .. .. .. ..",
                "Y. Y. Y. Y. Y. R. .. ..",
                ".. .. .. .. Y. .. .. ..");

            // Turning the square at (4, 1) moves the Y at (4, 2) up to (4, 1) and the Y at (4, 1)
            // over to (5, 1), which makes six yellows in row 1; R goes down to (5, 2).
            player.CurrentPieceMover.CommandPieceActivated(game, player, 4, 1, PieceActivationType.Primary);

            Assert.Equal(600, player.PointTotal);
            Assert.Equal(1, CountPieces(player.GameBoard));
            Assert.NotNull(player.GameBoard[5, 2]);
        }

        [Fact]
        public void CutOffSubGroupsAreDestroyedAndScored()
        {
            var game = NewSinglePlayer();
            var player = game.PlayerAt();
            var groups = new List<GroupAndSubGroupsDestroyedEventArgs>();
            player.GroupAndSubGroupsSolved += (s, e) => groups.Add(e);
            // a ring of ten blues shuts in a red and a stone; the green outside is not cut off
            SetBoard(player,
                ".. .. .. .. .. .. .. ..",
                ".. B. B. B. B. .. .. ..",
                ".. B. R. #. B. .. .. ..",
                ".. B. B. B. B. .. .. ..",
                ".. .. .. .. .. .. .. ..",
                ".. .. .. .. .. G. .. ..");

            player.CheckForSolvedPieces();

            Assert.Single(groups);
            Assert.Equal(2, groups[0].SubGroups.Length);
            // The ten blues give 6 × 100 + 4 × 600 = 3000, and the red and the stone inside the
            // ring add 1000 each as subgroups, for 5000.
            Assert.Equal((6 * 100 + 4 * 600) + 2 * 1000, player.PointTotal);
            Assert.Equal(1, CountPieces(player.GameBoard));
            Assert.NotNull(player.GameBoard[5, 5]);
        }

        [Fact]
        public void DelaySolvingHoldsSolvesBackThenReleasesThem()
        {
            var game = NewSinglePlayer();
            var player = game.PlayerAt();
            // the screen checks again whenever delaying changes
            player.DelaySolvingAbility.IsDelayingChanged += (s, e) => player.CheckForSolvedPieces();
            SetBoard(player, "P. P. P. P. P. P. .. ..");

            // While delaying, the check finds the six purples but holds the solve back.
            player.IsDelayingSolves = true;
            player.CheckForSolvedPieces();
            Run(game, 9.5);
            Assert.Equal(0, player.PointTotal);
            Assert.NotNull(player.GameBoard[0, 0]);

            // By 10.5 seconds delaying has ended without any action from the test, and the check
            // that the handler runs on that change solves the group.
            Run(game, 1);
            Assert.False(player.IsDelayingSolves);
            Assert.True(player.PointTotal >= 600);
            Assert.Null(player.GameBoard[0, 0]);
        }

        [Fact]
        public void EachLineThatReachesTheSumIsAGroupOfItsOwn()
        {
            var board = new GamePieceBoard();
            // Rows 0 and 1 are filled with blues of value 6, and rows 2 onward are left empty.
            foreach (var (x, y) in Cells())
                if (y < 2)
                    board.AddPiece(new SolidGamePiece(GamePieceEnum.Blue) { NumberValue = 6 }, x, y);

            List<PieceGroup> groups = new LineSumSolver(board).FindSolvedPieceGroups();

            Assert.Equal(2, groups.Count);
            // The two rows touch along their whole length, yet they come back as two groups with
            // different ids rather than being merged into one.
            Assert.NotEqual(groups[0].GroupId, groups[1].GroupId);
        }
    }
}
