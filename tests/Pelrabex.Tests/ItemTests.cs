/*
 * Checks each power-up from the moment a cleared row drops it to its use, on a single-player game
 * from Games.NewSinglePlayer. ClearBluesCarrying builds every board: it lays out the rows, puts
 * six blues at the left of one row with the item on the fourth, then runs the player's solve
 * check. It also asserts that the six cells emptied at once. Each test then uses the item through
 * the player or the item's own object. It drives whole frames through Games.Run or the item's
 * Update, then checks the counts of items, pieces and points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Pelrabex.Tests.Games;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Each test clears six blues from the left of a row, the fourth carrying the item;
    /// the other rows are given top down ("" for an empty row).
    /// </summary>
    public class ItemTests
    {
        /// <summary>
        /// Rows past the end of rest, or given as "", become empty rows from Stones(0).
        /// </summary>
        private static Player ClearBluesCarrying(SinglePlayerGame game, PowerUpEnum item, int row, params string[] rest)
        {
            var player = game.PlayerAt();
            var rows = new string[8];
            for (int y = 0; y < 8; y++)
                rows[y] = y < rest.Length && rest[y] != "" ? rest[y] : Stones(0);
            // Only the given row's seventh and eighth cells survive behind the blues: from
            // Stones(8) that is "#. #.", from an empty row "..  ..".
            rows[row] = "B. B. B. B. B. B. " + string.Join(" ", rows[row].Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(6));
            SetBoard(player, rows);
            // Set after SetBoard, because SetBoard clears the board first.
            player.GameBoard[3, row].AttachedItem = item;
            player.CheckForSolvedPieces();
            for (int x = 0; x < 6; x++)
                Assert.Null(player.GameBoard[x, row]);
            return player;
        }

        /// <summary>
        /// Stones(3) gives "#. #. #. .. .. .. .. ..": count stones from the left, then empties up
        /// to eight cells; a count above eight makes Repeat throw.
        /// </summary>
        private static string Stones(int count)
        {
            return string.Join(" ", Enumerable.Repeat("#.", count).Concat(Enumerable.Repeat("..", 8 - count)));
        }

        [Fact]
        public void BombIsKeptAndThenBlowsUpTwoByTwo()
        {
            var game = NewSinglePlayer();
            var player = ClearBluesCarrying(game, PowerUpEnum.Bomb, 0,
                "", "", "", "", ".. .. #. #. #. .. .. ..", ".. .. #. #. #. .. .. ..");
            Assert.Equal(2, player.Items[PowerUpEnum.Bomb]);

            var bomb = player.UseBomb();
            // The bomb at (2,4) clears the block of columns 2–3 and rows 4–5, leaving only the two
            // stones of column 4: six stones less four.
            bomb.SetBombLocation(2, 4);
            bomb.PerformPowerUp();

            Assert.Equal(1, player.Items[PowerUpEnum.Bomb]);
            Assert.Equal(2, CountPieces(player.GameBoard));
            Assert.NotNull(player.GameBoard[4, 4]);
            Assert.NotNull(player.GameBoard[4, 5]);
        }

        [Fact]
        public void AirstrikeIsKeptAndThenHitsEightTargets()
        {
            var game = NewSinglePlayer();
            var full = Stones(8);
            var player = ClearBluesCarrying(game, PowerUpEnum.Airstrike, 0,
                full, full, full, full, full, full, full, full);
            Assert.Equal(2, player.Items[PowerUpEnum.Airstrike]);

            var airstrike = player.UseAirstrike();
            // Thirty frames of 100 ms give the planes three seconds to bomb all eight targets.
            airstrike.SetupDestroyLocations(8);
            var targets = airstrike.StrikeLocations.ToList();
            int hits = 0;
            airstrike.AirstrikeLocationBombed += (s, e) => hits++;
            airstrike.PerformPowerUp();
            for (int i = 0; i < 30; i++)
                airstrike.Update(Frame);

            Assert.Equal(8, hits);
            Assert.Equal(1, player.Items[PowerUpEnum.Airstrike]);
            foreach (var (x, y) in Cells())
            {
                // A strike at (X,Y) clears the 2×2 block reaching right and down from it; every
                // other stone must stay.
                bool struck = targets.Any(t => (x == t.X || x == t.X + 1) && (y == t.Y || y == t.Y + 1));
                // Row 0's first six cells are the blues cleared before the airstrike; its last two
                // are stones.
                bool cleared = y == 0 && x < 6;
                Assert.Equal(struck || cleared, player.GameBoard[x, y] == null);
            }
        }

        [Fact]
        public void TimeStopIsKeptAndThenHoldsBackAddsForTenSeconds()
        {
            var game = NewSinglePlayer();
            // Row 0 is empty apart from the blues, so the board is empty after the clear.
            var player = ClearBluesCarrying(game, PowerUpEnum.TimeStop, 0);
            Assert.Equal(2, player.Items[PowerUpEnum.TimeStop]);

            Assert.NotNull(player.UseTimeStop());
            Assert.Equal(1, player.Items[PowerUpEnum.TimeStop]);
            // 9.5 s is 95 frames with nothing added; 2.5 s more reaches 12 s, so pieces must come
            // back between 9.5 s and 12 s.
            Run(game, 9.5);
            Assert.Equal(0, CountPieces(player.GameBoard));

            Run(game, 2.5);
            Assert.NotEqual(0, CountPieces(player.GameBoard));
        }

        [Fact]
        public void LightningBoltClearsItsColumnAndScoresIt()
        {
            var game = NewSinglePlayer();
            // Stones in columns 2 and 3 of rows 0–6, above the blues' row 7; the bolt rides on the
            // blue at x = 3, so column 3 goes and column 2 stays.
            var column = ".. .. #. #. .. .. .. ..";
            var player = ClearBluesCarrying(game, PowerUpEnum.LightningBolt, 7,
                column, column, column, column, column, column, column);

            for (int y = 0; y < 7; y++)
            {
                Assert.NotNull(player.GameBoard[2, y]);
                Assert.Null(player.GameBoard[3, y]);
            }
            // six blues, then the column's seven stones and the blue that carried the bolt
            Assert.Equal(600 + (600 + 2 * 600), player.PointTotal);
        }

        [Fact]
        public void ChompoAppearsAndEatsTwoRows()
        {
            var game = NewSinglePlayer();
            int appeared = 0;
            game.PlayerAt().ChompoAppearingEvent += (s, e) => appeared++;
            var full = Stones(8);
            // Rows 3, 4 and 6 hold 24 stones; eight left in row 6 means rows 3 and 4 were eaten.
            var player = ClearBluesCarrying(game, PowerUpEnum.Chompo, 0, "", "", "", full, full, "", full);
            Assert.Equal(1, appeared);

            // run Chompo the way the game's Chompo control does
            var chompo = new Chompo(player, game);
            chompo.SetupChompo(3, false, TimeSpan.FromMilliseconds(300));
            chompo.ChompoStarting();
            bool done = false;
            // Subscribed before DoPowerUp, so the done event cannot be missed.
            chompo.ChompoDone += (s, e) => done = true;
            chompo.DoPowerUp();
            for (int i = 0; i < 30; i++)
                chompo.Update(Frame);

            Assert.True(done);
            Assert.Equal(8, CountPieces(player.GameBoard));
            Assert.All(Enumerable.Range(0, 8), x => Assert.NotNull(player.GameBoard[x, 6]));
        }
    }
}
