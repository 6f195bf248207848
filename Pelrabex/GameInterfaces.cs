/*
 * Declares the contracts that link the game engine, pieces, rules, rendering, movers and solvers.
 * The engine exposes its players, level control, random numbers, statistics and a default mover. A
 * mover turns a command-piece activation at a board cell into piece moves, and a solver finds
 * groups of pieces that count as solved. A piece reports the colours it matches, a number value
 * and an attached power-up with a handled flag.
 */
using System;
using System.Collections.Generic;

using SelbeVan.Common;

namespace Pelrabex
{
	public interface ICommandPiece
	{
		void RotateClockwise();
		void RotateCounterClockwise();
	}

	public interface IGameEffectRenderer
	{
		void RenderExplosion(int boardXPos, int boardYPos);
	}

	public interface IGameEngine
	{
		IEnumerable<Player> Players
		{
			get;
		}

		void InitializeGameEngine(INumStream numStream, IRenderGameFactory renderGameFactory);
		void UpdateGameEngine(TimeSpan elapsedTime);
		void ShutdownGameEngine();
		void ResetGame();

		GameState CurrentGameState
		{
			get;
			set;
		}

		INumStream Rand
		{
			get;
		}

		IStatisticEngine StatisticEngine
		{
			get;
		}

		IPieceMover DefaultMover
		{
			get;
		}

		IRenderGameFactory RenderGameFactory
		{
			get;
		}

		bool IsInTrainingMode
		{
			get;
			set;
		}

		IPuzzleSolver GetPuzzleSolver(Player player);
		void GameOver();
		string GetRandomCongratulations();

		NoteList TipNotes
		{
			get;
		}

		NoteList CongratulationNotes
		{
			get;
		}

		event EventHandler<EventArgs> LevelChanged;

		Level CurrentLevel
		{
			get;
		}

		void LoadFirstLevel();

		int StartingLevel
		{
			get;
			set;
		}

		void ChangeLevel(int level);
		void SetupPlayer(Player player);

		event EventHandler<PlayerDiedEventArgs> GameEnded;
		event EventHandler<EventArgs> LevelSetCompleted;
	}

	public interface IGamePiece
	{
		int NumberValue
		{
			get;
			set;
		}

		string PieceName
		{
			get;
		}

		string PieceAbbrev
		{
			get;
		}

		IEnumerable<GamePieceEnum> PieceTypes
		{
			get;
		}

		bool WillMatchPiece(GamePieceEnum colorType);

		PowerUpEnum AttachedItem
		{
			get;
			set;
		}

		bool AttachedItemHandled
		{
			get;
			set;
		}
	}

	public interface IGameRulesProvider
	{
		double IntervalInMS
		{
			get;
			set;
		}

		bool IsRunning
		{
			get;
			set;
		}

		bool IsPaused
		{
			get;
			set;
		}

		void Update(TimeSpan elapsedTime);
	}

	public interface IGameState
	{
		string StateName
		{
			get;
		}
	}

	public interface IGameStateRenderer
	{
		void InitializeGameStateRenderer(IGameEngine engine);
	}

	public interface IPieceFactory
	{
		IGamePiece CreateSolidPiece(GamePieceEnum type);
	}

	public interface IPieceMover
	{
		/// <summary>
		/// PieceRotatingMover returns the number of pieces it found in the activated block, so zero
		/// there means nothing moved and no statistic was recorded.
		/// </summary>
		int CommandPieceActivated(IGameEngine gameEngine, Player player, int x, int y,
			PieceActivationType action);
	}

	public interface IPowerUp
	{
		void PerformPowerUp();
	}

	public interface IPuzzleSolver
	{
		/// <summary>
		/// LineSumSolver returns whole qualifying rows and columns here and returns null from
		/// FindSubGroupsAfterSolve, so callers of the latter have to allow a null list.
		/// </summary>
		List<PieceGroup> FindSolvedPieceGroups();
		List<PieceGroup> FindSubGroupsAfterSolve(PieceGroup solvedGroup);
		void TraceOutPieceGroups();
	}
}
