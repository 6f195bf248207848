/*
 * Shared base for game engines. It holds the random stream, render factory, statistics engine,
 * level manager and player list, and subclasses supply the level configuration, puzzle solver and
 * reset logic. InitializeGameEngine has to run first, because the other members read the fields it
 * fills. Level queries, level loading and the level events forward to the LevelManager, and
 * UpdateGameEngine drives it with elapsed time. ResetPlayer rebuilds a player's items, board and
 * upcoming-piece queue from the current level, and game-over goes out through a protected event
 * exposed as GameEnded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelbeVan.Common;

namespace Pelrabex
{
    public abstract class GameEngineBase : IGameEngine
    {
        #region Member Variables

        #region Protected

        protected IPuzzleSolver m_PuzzleSolver;
        protected IStatisticEngine m_StatisticEngine;
        protected IRenderGameFactory m_RenderGameFactory;
        protected List<Player> m_Players;
        protected INumStream m_Rand;
        protected GameState m_CurrentGameState;

        protected LevelManager m_LevelManager;

        #endregion

        #endregion

        #region Interface Methods

        #region Abstract
        /// <summary>
        /// Derived classes should return a configuration manager that the level manager can use.
        /// This is almost certianly an XML configuration scheme which is implemented in whatever renderer
        /// is used, but should be derived from the configuration manager here.
        /// </summary>
        /// <returns></returns>
        public abstract ConfigurationManager GetLevelConfigurationManager();

        /// <summary>
        /// Returns the puzzle solver to be used for this game.
        /// </summary>
        /// <returns></returns>
        public abstract IPuzzleSolver GetPuzzleSolver(Player player);

        public abstract void ResetGame();

        #endregion

        #region Virtual

        /// <summary>
        /// The subclass's GetLevelConfigurationManager is called from inside this method, so
        /// whatever it depends on must already exist. Both note lists read their text from the
        /// render factory's congratStrings and tipStrings config values, so renderGameFactory must
        /// be non-null.
        /// </summary>
        public virtual void InitializeGameEngine(INumStream numStream, IRenderGameFactory renderGameFactory)
        {
            m_Rand = numStream;
            m_Players = new List<Player>();
            m_RenderGameFactory = renderGameFactory;
            
            // Each call builds a new StatisticEngine, which replaces any earlier one together with
            // the query groups registered on it.
            m_StatisticEngine = new StatisticEngine();
            m_StatisticEngine.AddStatisticalQueryGroup(new PieceGroupQueryGroup());
            m_StatisticEngine.AddStatisticalQueryGroup(new CommandPieceQueryGroup());

            m_LevelManager = new LevelManager();
            m_LevelManager.InitializeLevelManager(GetLevelConfigurationManager(), new Timer());

            CongratulationNotes = new NoteList();
            CongratulationNotes.LoadNotes(renderGameFactory.GetConfigValue("congratStrings"));
            TipNotes = new NoteList();
            TipNotes.LoadNotes(renderGameFactory.GetConfigValue("tipStrings"));
        }

        /// <summary>
        /// Only the level manager receives the elapsed time here.
        /// </summary>
        public virtual void UpdateGameEngine(TimeSpan elapsedTime)
        {
            m_LevelManager.Update(elapsedTime);
        }

        public virtual void ShutdownGameEngine()
        {
            // do nothing right now
        }

        #endregion

        #region Player accessors

        // Access to the players array
        public IEnumerable<Player> Players { get { return m_Players; } }

        #endregion

        #region Common game properties

        public IRenderGameFactory RenderGameFactory
        {
            get { return m_RenderGameFactory; }
        }

        /// <summary>
        /// All of the really random things here use this.
        /// </summary>
        public INumStream Rand
        {
            get { return m_Rand; }
        }

        public IStatisticEngine StatisticEngine { get { return m_StatisticEngine; } }

        /// <summary>
        /// This is the start move. IPieceMovers may be temporary.
        /// </summary>
        public IPieceMover DefaultMover { get; protected set; }

        #region Notes
        public NoteList TipNotes { get; protected set; }

        public NoteList CongratulationNotes { get; protected set; }

        /// <summary>
        /// The index comes from the engine's own random stream, so the choice follows the same Rand
        /// used by the rest of the game.
        /// </summary>
        public string GetRandomCongratulations()
        {
            int index = m_Rand.Next(CongratulationNotes.Count - 1);

            return CongratulationNotes[index];
        }

        #endregion

        #region Player Methods

        /// <summary>
        /// Copies the current level configuration's caps and starting counts into the player. The
        /// Max values are written before the items are added. When player.Items checks against
        /// player.Perks, a starting count above its cap is cut down, so MaxBombs 2 with
        /// StartingBombs 3 gives two bombs.
        /// </summary>
        public void SetupPlayer(Player player)
        {
            // copy from current level.
            player.Perks.MaxBombs = m_LevelManager.LevelsConfig.MaxBombs;
            player.Perks.MaxAirstrikes = m_LevelManager.LevelsConfig.MaxAirstrikes;
            player.Perks.MaxTimeStops = m_LevelManager.LevelsConfig.MaxTimeStops;

            player.Items.AddItem(PowerUpEnum.Bomb, m_LevelManager.LevelsConfig.StartingBombs);
            player.Items.AddItem(PowerUpEnum.Airstrike, m_LevelManager.LevelsConfig.StartingAirstrikes);
            player.Items.AddItem(PowerUpEnum.TimeStop, m_LevelManager.LevelsConfig.StartingTimeStops);
        }

        #endregion

        #region Training Mode

        public bool IsInTrainingMode { get; set; }

        #endregion

        #region Game State

        /// <summary>
        /// The setter acts only on a real change, so assigning the current state does nothing.
        /// OnGameStateChanging runs after the field is updated, so CurrentGameState already returns
        /// the new state inside it.
        /// </summary>
        public GameState CurrentGameState { get { return m_CurrentGameState; }
            set { 
                if (m_CurrentGameState != value)
                {
                    GameState oldState = m_CurrentGameState;
                    m_CurrentGameState = value;
                    OnGameStateChanging(oldState, m_CurrentGameState);
                }
            }
        }

        protected virtual void OnGameStateChanging(GameState oldState, GameState newState)
        {
        }

        #endregion

        #region Game Over

        public void GameOver()
        {
            // truth is, the game over has already been called, so don't do much other than log.
            Logs.GameLogic.Info("Game over!");
        }

        #endregion

        /// <summary>
        /// Rebuilds a player for a fresh start. Items are cleared before SetupPlayer so the
        /// starting counts are not added on top of the old ones.
        /// </summary>
        protected void ResetPlayer(Player player)
        {
            player.PointTotal = 0;
            player.Items.ClearItems();
            SetupPlayer(player);
            
            player.GameBoard.ClearGameBoard();

            player.PieceQueue.Clear(); // sets to size of 0, obviously

            for (int j = 0; j < Constants.NumVertPieces; ++j)
            {
                for (int i = 0; i < Constants.NumHorzPieces; ++i)
                {
                    Logs.GameLogic.Verbose("Checking random number to create game piece: " + RandomNumStream.s_RandCounter);
                    // Each cell gets a new piece only when the draw exceeds 0.7. The per-cell
                    // checks and CreateNewPiece both draw from Rand, row by row, before the queue
                    // pieces are drawn.
                    if (m_Rand.NextDouble() > 0.7)
                    {
                        // create a new game piece from the current base piece
                        IGamePiece gamePiece = CurrentLevel.CreateNewPiece(Rand);
                        player.GameBoard.AddPiece(gamePiece, i, j);
                    }
                }
            }

            // Refills the queue with exactly NumberOfNextPiecesToDisplay pieces, since it was
            // emptied above.
            for (int i = 0; i < Constants.NumberOfNextPiecesToDisplay; ++i)
            {
                IGamePiece gamePiece = CurrentLevel.CreateNewPiece(Rand);
                player.PieceQueue.Enqueue(gamePiece);
            }
        }

        #endregion

        #region Level Changed

        public int StartingLevel
        {
            get
            {
                return m_LevelManager.StartingLevelNum;
            }
            set
            {
                m_LevelManager.StartingLevelNum = value;
            }
        }

        public void LoadFirstLevel()
        {
            m_LevelManager.LoadFirstLevel();
        }

        public void ChangeLevel(int level)
        {
            m_LevelManager.LoadLevel(level);
        }

        /// <summary>
        /// Handlers are stored on the LevelManager rather than on this engine, so subscribing
        /// before InitializeGameEngine creates it fails.
        /// </summary>
        public event EventHandler<EventArgs> LevelChanged
        {
            add { m_LevelManager.LevelChanged += value; }
            remove { m_LevelManager.LevelChanged -= value; }
        }

        public event EventHandler<EventArgs> LevelSetCompleted
        {
            add { m_LevelManager.LevelSetCompleted += value; }
            remove { m_LevelManager.LevelSetCompleted -= value; }
        }

        public Level CurrentLevel
        {
            get { return m_LevelManager.CurrentLevel; }
        }

        #endregion

        #endregion

        #region Game Play End Stuff

        /// <summary>
        /// Raises GameEnded with the player who died. Nothing happens when no handler is
        /// subscribed.
        /// </summary>
        protected void RaiseGameOverEvent(Player deadPlayer)
        {
            if (m_GameOverEvent != null)
                m_GameOverEvent(this, new PlayerDiedEventArgs(deadPlayer));
        }


        /// <summary>
        /// Backing event for GameEnded. RaiseGameOverEvent fires it.
        /// </summary>
        protected event EventHandler<PlayerDiedEventArgs> m_GameOverEvent;
        public event EventHandler<PlayerDiedEventArgs> GameEnded
        {
            add { m_GameOverEvent += value; }
            remove { m_GameOverEvent -= value; }
        }

        #endregion
    }
}
