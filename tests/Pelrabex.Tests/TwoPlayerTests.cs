/*
 * Checks how a cleared group on player one's board acts on player two's board, calling the game's
 * methods directly on the test's own thread. Boards are laid from text rows with the Games
 * helpers, and Positions snapshots where each piece lies so before and after can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Pelrabex.Tests.Games;

namespace Pelrabex.Tests
{
    public class TwoPlayerTests
    {
        [Fact]
        public void RandomizeOnAClearedPieceShufflesTheOpponentsBoard()
        {
            var game = NewTwoPlayer();
            Player one = game.PlayerAt(0), two = game.PlayerAt(1);
            SetBoard(one, "Y. Y. Y. Y. Y. Y. .. ..");
            // Only the first row holds pieces, so this attaches the item to one of the six yellow
            // pieces cleared below.
            one.GameBoard[2, 0].AttachedItem = PowerUpEnum.Randomize;
            SetBoard(two,
                "R. G. B. .. .. .. .. ..",
                ".. P. Y. #. .. .. .. ..",
                ".. .. .. .. .. .. .. ..",
                "BG .. .. .. G. G. .. ..");
            var before = Positions(two.GameBoard);
            Assert.Equal(before.Count, two.GameBoard.NumberOfPieces); // the board laid anew counts only its own pieces

            one.CheckForSolvedPieces();

            var after = Positions(two.GameBoard);
            // Shuffling keeps the same set of pieces.
            Assert.True(before.Keys.ToHashSet().SetEquals(after.Keys));
            // Every piece must end somewhere other than where it began.
            Assert.All(before, kv => Assert.NotEqual(kv.Value, after[kv.Key]));
        }

        [Fact]
        public void RandomizeOnAFullBoardEndsWithEveryPieceButAtMostTheLastMoved()
        {
            var game = NewTwoPlayer();
            Player one = game.PlayerAt(0), two = game.PlayerAt(1);
            SetBoard(one, "Y. Y. Y. Y. Y. Y. .. ..");
            one.GameBoard[2, 0].AttachedItem = PowerUpEnum.Randomize;
            string[] full = FullBoardButLast();
            // Filling the last gap gives 64 pieces, so the shuffle has no empty cell to move into.
            full[7] = full[7].Replace("..", "G.");
            SetBoard(two, full);
            var before = Positions(two.GameBoard);

            // Run with a ten-second limit, so a shuffle that never ends fails the test instead of
            // hanging it.
            Assert.True(Task.Run(() => one.CheckForSolvedPieces()).Wait(TimeSpan.FromSeconds(10)));

            var after = Positions(two.GameBoard);
            Assert.Equal(64, after.Count);
            // With every cell taken, at most one piece may keep its place.
            Assert.InRange(before.Count(kv => kv.Value == after[kv.Key]), 0, 1);
        }

        [Fact]
        public void GroupOverSixDropsPenaltyPiecesOnTheOpponent()
        {
            var game = NewTwoPlayer();
            Player one = game.PlayerAt(0), two = game.PlayerAt(1);
            SetBoard(one, "G. G. G. G. G. G. G. G.");
            SetBoard(two);
            var penalties = new List<IGamePiece>();
            // Only pieces the event marks as penalties are counted.
            two.GameBoard.GamePieceAdded += (s, e) => { if (e.IsPenalty) penalties.Add(e.Piece); };

            one.CheckForSolvedPieces();

            Assert.Equal(2, penalties.Count);
            Assert.Equal(2, CountPieces(two.GameBoard));
            // Clearing the eight greens empties player one's board, and player two's board holds
            // just the two penalty pieces.
            Assert.Equal(0, CountPieces(one.GameBoard));
        }
    }
}
