/*
 * Runs a one-player game on GameEngineBase. Setup stores a difficulty, then creates the single
 * player with a rotating mover and a quick-solve bonus query, and wires the player's death and
 * group-solved events. A death pauses the level timer and the player's rules, and the next solved
 * group resumes both. The game-over event fires only when the player's NoDie flag is off.
 * m_PlayerShouldBeDead is the shared state that stops a switch to InGame from resuming play while
 * the player is down, and level data comes from a file chosen by difficulty.
 */
using System;
using SelbeVan.Common;

namespace Pelrabex
{
    public enum DifficultyLevel
    {
        Easy, Normal, Hard
    }

    public class SinglePlayerGame : GameEngineBase
    {
        #region Private Members

        /// <summary>
        /// Set on death and cleared by the next solved group. While it is set, entering InGame
        /// leaves the rules provider and the timer stopped.
        /// </summary>
        private bool m_PlayerShouldBeDead;

        #endregion

        #region Overriden Implementation

        public void InitializeGameEngine(INumStream numStream, 
            IRenderGameFactory renderGameFactory, DifficultyLevel difficulty)
        {
            // Stored before the base initialisation runs, so GetLevelConfigurationManager sees the
            // chosen difficulty if it is called during that step.
            Difficulty = difficulty;
            InitializeGameEngine(numStream, renderGameFactory);

            DefaultMover = new PieceRotatingMover();

            var quickPlays = new QuickSolveQuery();
            quickPlays.StatQueryResultUpdated += query_StatQueryResultUpdated;
            m_StatisticEngine.AddStatisticalQueryGroup(quickPlays);

            // Every other method here reads the player at index 0, so it must be added before any
            // update, reset or event.
            m_Players.Add(new Player());
            m_Players[0].InitializePlayer(this);
            m_Players[0].PlayerDied += SinglePlayerGame_PlayerDied;
            m_Players[0].GroupSolved += SinglePlayerGame_GroupSolved;
        }

        void query_StatQueryResultUpdated(object sender, StatQueryResultUpdated e)
        {
            // The bonus grows with the streak. A reported count of 3 gives 2 ×
            // QuickSolveBonusPerGroup points with the message "3 in a row", and a count of 1 gives
            // zero points.
            int quickPlayCount = (int)e.ResultValue;
            m_Players[0].AddBonusPoints(string.Format("{0} in a row", quickPlayCount),
                (quickPlayCount-1) * Constants.QuickSolveBonusPerGroup);
        }

        /// <summary>
        /// Wrapper method to get the ConfigurationManager for this game engine.
        /// Mainly Used to aid with testing purposes - The subclass can just provide
        /// a simple new ConfigurationManager to load the levels from.
        /// </summary>
        /// <returns></returns>
        public override SelbeVan.Common.ConfigurationManager GetLevelConfigurationManager()
        {
            var configManager = new ConfigurationManager();
            // A difficulty outside the three cases returns a manager with no file loaded.
            switch (Difficulty)
            {
                case DifficultyLevel.Easy:
                    configManager.LoadResourcesFromFile("Data Files/easyLevels.xml");
                    break;
                case DifficultyLevel.Normal:
                    configManager.LoadResourcesFromFile("Data Files/normalLevels.xml");
                    break;
                case DifficultyLevel.Hard:
                    configManager.LoadResourcesFromFile("Data Files/hardLevels.xml");
                    break;
            }
            return configManager;
        }

        public DifficultyLevel Difficulty
        {
            get; private set;
        }

        private void SinglePlayerGame_PlayerDied(object sender, EventArgs e)
        {
            Logs.GameLogic.Info("Single Player has died");
            // The timer and rules stop even when NoDie is set, so the player stays frozen until a
            // group is solved.
            m_LevelManager.LevelTimer.PauseTimer();
            m_Players[0].RulesProvider.IsRunning = false;
            m_PlayerShouldBeDead = true;
            if (!m_Players[0].NoDie)
            {
                RaiseGameOverEvent(m_Players[0]);
            }
        }

        void SinglePlayerGame_GroupSolved(object sender, PieceGroupDestroyedEventArgs e)
        {
            // Only the first group solved after a death restarts play. Later solves find the flag
            // cleared and do nothing.
            if (m_PlayerShouldBeDead)
            {
                Logs.GameLogic.Info("Turning level timer, and rules provider back on.");
                m_PlayerShouldBeDead = false;
                m_LevelManager.LevelTimer.ResumeTimer();
                m_Players[0].RulesProvider.IsRunning = true;
            }
        }

        #endregion

		#region Update
		public virtual void UpdateGameEngine(TimeSpan elapsedTime)
		{
            // The base update runs first, then the single player's update with the same elapsed
            // time.
            base.UpdateGameEngine(elapsedTime);
			m_Players[0].Update(elapsedTime);
		}

		#endregion

		#region Game Methods

        public override void ResetGame()
        {
            // Resets the only player and then loads the level at index 0.
            ResetPlayer(m_Players[0]);
            m_LevelManager.LoadLevel(0);
        }

		#endregion

        public override IPuzzleSolver GetPuzzleSolver(Player player)
        {
            // A new checker is built on every call, bound to that player's board and the shared
            // statistic engine.
            return new PieceGroupChecker(player.GameBoard, StatisticEngine);
        }

        protected override void OnGameStateChanging(GameState oldState,
            GameState newState)
        {
            // Paused and MainMenu both stop the rules provider and the timer. Entering InGame
            // restarts them only when the player is not down.
            if (newState == GameState.InGame)
            {
                if (!m_PlayerShouldBeDead)
                {
                    m_Players[0].RulesProvider.IsRunning = true;
                    m_LevelManager.LevelTimer.ResumeTimer();
                }
            }
            else
            {
                m_Players[0].RulesProvider.IsRunning = false;
                m_LevelManager.LevelTimer.PauseTimer();
            }
        }
    }
}
