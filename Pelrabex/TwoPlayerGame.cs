/*
 * Runs a two-player match with both players wired crosswise. A group one player solves can drop
 * penalty pieces on the other, and a power-up attack from one is performed against the other.
 * Either player's death stops the level timer and both rules providers, then raises game over.
 * Levels are loaded from twoPlayerNormal.xml. Moving to InGame resumes play; any other state
 * pauses it.
 */
using System;
using System.Linq;

using SelbeVan.Common;

namespace Pelrabex
{
    public class TwoPlayerGame : GameEngineBase
    {
        #region GameEngineBase
        public void InitializeGameEngine(INumStream numStream, IRenderGameFactory renderGameFactory, DifficultyLevel difficulty)
        {
            Difficulty = difficulty;
            // The base engine is initialized before the players are created, because each player
            // is handed this engine.
            InitializeGameEngine(numStream, renderGameFactory);

            DefaultMover = new PieceRotatingMover();

            m_Players.Add(new Player());
            m_Players[0].InitializePlayer(this);
            m_Players[0].PlayerDied += TwoPlayerGame_PlayerDied;
            // The lambda reads m_Players[1] when the event fires, so it depends on the second
            // player being added below.
            m_Players[0].GroupSolved += (s, e) => CheckAddPenaltyPiecesToPlayer(m_Players[1], e);
            m_Players[0].AttackOtherPlayerEvent += (s, e) => AttackPlayer(m_Players[1], e);

            m_Players.Add(new Player());
            m_Players[1].InitializePlayer(this);
            m_Players[1].PlayerDied += TwoPlayerGame_PlayerDied;
            m_Players[1].GroupSolved += (s, e) => CheckAddPenaltyPiecesToPlayer(m_Players[0], e);
            m_Players[1].AttackOtherPlayerEvent += (s, e) => AttackPlayer(m_Players[0], e);
        }

        void CheckAddPenaltyPiecesToPlayer(Player attackedPlayer, PieceGroupDestroyedEventArgs e)
        {
            if (e.SolvedGroup.Group.Count > Constants.NumPiecesForPoints)
            {
                // Penalty is the group size minus 6, at most 10. A 9-piece group sends 3 and is
                // logged as Small. A 14-piece group sends 8 and is Medium. Groups of 16 or more
                // send 10.
                int numPieceCount = Math.Min(e.SolvedGroup.Group.Count - Constants.NumPiecesForPoints, 10);

                if (numPieceCount > 5)
                {
                    m_StatisticEngine.Add("PenaltyPieceDrop/Medium", 0);
                }
                else
                {
                    m_StatisticEngine.Add("PenaltyPieceDrop/Small", 0);
                }
                for (int i = 0; i < numPieceCount; i++)
                {
                    // Penalties come from the current level's weights and the shared Rand stream,
                    // so they can also carry items.
                    IGamePiece newPiece = CurrentLevel.CreateNewPiece(Rand);
                    attackedPlayer.AddPenaltyPiece(newPiece);
                }
            }
        }

        void AttackPlayer(Player attackedPlayer, AttackOtherPlayerEventArgs e)
        {
            try
            {
                IPowerUp powerUp = null;
                // Only Randomize makes a power-up; any other value does nothing. Exceptions are
                // logged and swallowed so a failed attack does not end the update.
                switch (e.PowerUp)
                {
                    case PowerUpEnum.Randomize:
                        powerUp = new RandomizePowerUp(attackedPlayer, this);
                        break;
                }

                if (powerUp != null)
                {
                    powerUp.PerformPowerUp();
                }
            }
            catch (Exception ex)
            {
                Logs.GameLogic.Exception(ex, "Caught exception while attacking player.");
            }
        }
        public override ConfigurationManager GetLevelConfigurationManager()
        {
            ConfigurationManager levelConfigMgr = new ConfigurationManager();
            levelConfigMgr.LoadResourcesFromFile("Data Files/twoPlayerNormal.xml");
            return levelConfigMgr;
        }

        public DifficultyLevel Difficulty
        {
            get;
            private set;
        }

        /// <summary>
        /// The player that died is passed to the game-over event.
        /// </summary>
        void TwoPlayerGame_PlayerDied(object sender, EventArgs e)
        {
            Player player = sender as Player;

            Logs.GameLogic.Info("A Player has died in two player game.");
            m_LevelManager.LevelTimer.StopTimer();

            m_Players[0].RulesProvider.IsRunning = false;
            m_Players[1].RulesProvider.IsRunning = false;
            RaiseGameOverEvent( player );
        }

        public virtual void UpdateGameEngine(TimeSpan elapsedTime)
        {
            // The base update runs first, then each player, both with the same elapsed time.
            base.UpdateGameEngine(elapsedTime);

            // Update players
            m_Players[0].Update(elapsedTime);
            m_Players[1].Update(elapsedTime);

        }
        public override void ResetGame()
        {
            ResetPlayer(m_Players[0]);
            ResetPlayer(m_Players[1]);
            m_LevelManager.LoadLevel(0);
        }

        #region Overrides
        public override IPuzzleSolver GetPuzzleSolver(Player player)
        {
            return new PieceGroupChecker(player.GameBoard, StatisticEngine);
        }
        #endregion
        #region GameState methods
        /// <summary>
        /// Only InGame resumes the rules and the level timer; every other state pauses them.
        /// </summary>
        protected override void OnGameStateChanging(GameState oldState, GameState newState)
        {
            if (newState == GameState.InGame)
            {
                // move to running state
                m_Players[0].RulesProvider.IsRunning = true;
                m_Players[1].RulesProvider.IsRunning = true;
                m_LevelManager.LevelTimer.ResumeTimer();
            }
            else
            {
                // not running.
                m_Players[0].RulesProvider.IsRunning = false;
                m_Players[1].RulesProvider.IsRunning = false;
                m_LevelManager.LevelTimer.PauseTimer();
            }
        }
        #endregion
        #endregion
    }
}
