using System;
using System.Collections.Generic;
using System.Linq;
using SelbeVan.Common;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Builds and runs games the way the game's screens do, on the shipped level files.
    /// </summary>
    public static class Games
    {
        /// <summary>
        /// Every Run advances in fixed 100 ms steps. For example, 9.5 seconds runs 95 frames, since
        /// the loop stops once t reaches the limit.
        /// </summary>
        public static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(100);

        static Games()
        {
            // Makes sure the game files are loaded before any game is built.
            GameFiles.Load();
        }

        public static SinglePlayerGame NewSinglePlayer(Action<SinglePlayerGame> subscribe = null,
            DifficultyLevel difficulty = DifficultyLevel.Easy)
        {
            var game = new SinglePlayerGame();
            // The fixed seed of 11 makes the pieces the same on every run, and tests that count
            // pieces or time depend on it.
            game.InitializeGameEngine(new RandomNumStream(11), new PelrabexXna.XnaRenderGameFactory(), difficulty);
            // Handlers are attached before Start, so they also see events raised while the first
            // level loads and resets.
            subscribe?.Invoke(game);
            Start(game);
            return game;
        }

        public static TwoPlayerGame NewTwoPlayer(Action<TwoPlayerGame> subscribe = null)
        {
            var game = new TwoPlayerGame();
            game.InitializeGameEngine(new RandomNumStream(11), new PelrabexXna.XnaRenderGameFactory(), DifficultyLevel.Normal);
            subscribe?.Invoke(game);
            Start(game);
            return game;
        }

        private static void Start(GameEngineBase game)
        {
            // The level is loaded before the reset, and InGame is set last, in the order the
            // screens use.
            game.LoadFirstLevel();
            game.ResetGame();
            game.CurrentGameState = GameState.InGame;
        }

        /// <summary>Runs whole frames for the given time, or until stop says so.</summary>
        public static void Run(SinglePlayerGame game, double seconds, Func<bool> stop = null)
        {
            // stop is asked before each frame, so one that is already true runs no frames.
            for (var t = TimeSpan.Zero; t < TimeSpan.FromSeconds(seconds) && !(stop?.Invoke() ?? false); t += Frame)
            {
                game.UpdateGameEngine(Frame);
                // Statistic queries are advanced only in the single-player Run.
                game.StatisticEngine.UpdateStatisticalQueries(Frame);
            }
        }

        public static void Run(TwoPlayerGame game, double seconds)
        {
            for (var t = TimeSpan.Zero; t < TimeSpan.FromSeconds(seconds); t += Frame)
                game.UpdateGameEngine(Frame);
        }

        public static Player PlayerAt(this GameEngineBase game, int index = 0)
        {
            return game.Players.ElementAt(index);
        }

        /// <summary>
        /// Lays out a board, one string per row from the top, eight cells a row in the
        /// board's own notation ("B." blue, "BG" blue-green, "#." stone, ".." empty).
        /// </summary>
        public static void SetBoard(Player player, params string[] rows)
        {
            // Cells are split on spaces with empty entries dropped, then padded with ".." to 64.
            // Short or empty rows therefore end in empty cells, while extra cells are not trimmed.
            var cells = rows.SelectMany(r => r.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
            while (cells.Count < 64)
                cells.Add("..");
            player.GameBoard.ClearGameBoard();
            player.GameBoard.SetupBoardFromString(string.Join(",", cells));
        }

        /// <summary>Rows for a board full of pieces but its last cell, with no two neighbours alike.</summary>
        public static string[] FullBoardButLast()
        {
            string[] colours = { "B.", "G.", "R.", "Y.", "P." };
            // Horizontal neighbours differ by 1 and vertical ones by 2 (mod 5), so no two
            // neighbours share a colour. For example (0,0) is "B.", (1,0) is "G." and (0,1) is
            // "R.". Cell 63 (x 7, y 7) is left empty.
            return Enumerable.Range(0, 8).Select(y => string.Join(" ", Enumerable.Range(0, 8)
                .Select(x => y * 8 + x == 63 ? ".." : colours[(x + 2 * y) % 5]))).ToArray();
        }

        public static IEnumerable<(int X, int Y)> Cells()
        {
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                    yield return (x, y);
        }

        public static int CountPieces(GamePieceBoard board)
        {
            return Cells().Count(c => board[c.X, c.Y] != null);
        }

        public static Dictionary<IGamePiece, (int X, int Y)> Positions(GamePieceBoard board)
        {
            // ToDictionary throws if the same piece object sits in two cells.
            return Cells().Where(c => board[c.X, c.Y] != null).ToDictionary(c => board[c.X, c.Y], c => c);
        }
    }
}
