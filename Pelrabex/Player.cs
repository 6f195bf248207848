using System;
using System.Collections.Generic;
using SelbeVan.Common;

namespace Pelrabex
{
    /// <summary>
    /// Holds one player's board, piece queue, items and score, and turns solved groups into points
    /// and destroyed pieces.
    /// </summary>
    public class Player
    {
        public void InitializePlayer(IGameEngine engine)
        {
            GameBoard = new GamePieceBoard();
            // Subscribed before anything else, so the attached item of every destroyed piece is
            // handled, including pieces destroyed by solves and power-ups.
            GameBoard.GamePieceDestroyed += this.OnGameBoardPieceDestroyed;
            
            PieceQueue = new GamePieceQueue();
            Perks = new PerkInfo();
            Items = new ItemsList( Perks );

            // have our game engine give us our piecemover and puzzle solver.
            engine.SetupPlayer( this );

            // engine.SetupPlayer has already run at this point, while KeyValues, GameEngine,
            // PuzzleSolver and the movers were still unassigned.
            KeyValues = new Dictionary<string, object>();
            GameEngine = engine;

            PuzzleSolver = engine.GetPuzzleSolver(this);
            DefaultPieceMover = engine.DefaultMover;
            // A player always starts on the engine's default mover.
            CurrentPieceMover = DefaultPieceMover;
            DelaySolvingAbility = new DelaySolvingAbility(this, engine);
            DelaySolvingAbility.DelaySolvingMaxTime = TimeSpan.FromMilliseconds(Constants.DelaySolvingMaxTimeMS);
            
            RulesProvider = new TimedAddRulesProvider(engine, this, new SelbeVan.Common.Timer());

            // set us up to not die, if we're in training mode.
            m_NoDie = engine.IsInTrainingMode;
        }

        private bool m_NoDie;

        /// <summary>
        /// a special bool value which indicates that the player is immune to dying.
        /// </summary>
        public bool NoDie { get { return m_NoDie; } }

        /// <summary>
        /// The time stop is only updated while one is active. OnTimeStarting clears it when time
        /// resumes.
        /// </summary>
        public void Update( TimeSpan elapsedTime )
        {
            RulesProvider.Update( elapsedTime );
            DelaySolvingAbility.Update( elapsedTime );

            // if timestop is currently active, update it.
            if( m_TimeStop != null )
                m_TimeStop.Update( elapsedTime );
        }

        /// <summary>
        /// performs a check on a destroyed gamepiece, and calls attached events, items, etc.
        /// </summary>
        private void OnGameBoardPieceDestroyed( object sender, GamePieceDestroyedEventArgs e )
        {
            // if this piece's item has not been handled yet.
            if( !e.Piece.AttachedItemHandled )
            {
                // The outer check already ensures the item is unhandled. Each case marks it
                // handled before acting, so a later destroy event for the same piece does nothing.
                switch( e.Piece.AttachedItem )
                {
                    case PowerUpEnum.None:
                        break;
                    case PowerUpEnum.Bomb:
                    case PowerUpEnum.Airstrike:
                    // These three are stored for later use through UseBomb, UseAirstrike and
                    // UseTimeStop.
                    case PowerUpEnum.TimeStop:
                        // at this point we should just add these to our powerups list.
                        e.Piece.AttachedItemHandled = true;
                        Items.AddItem( e.Piece.AttachedItem );
                        break;

                    case PowerUpEnum.Randomize:
                        // set that this item has been handled.
                        if( !e.Piece.AttachedItemHandled )
                        {
                            e.Piece.AttachedItemHandled = true;

                            // raise this event so that our multiplayer engine will know about these items.
                            RaiseAttackOtherPlayerEvent( new AttackOtherPlayerEventArgs( PowerUpEnum.Randomize ) );
                        }
                        break;

                    // The bolt's pieces are scored without a group statistic and destroyed right
                    // away, inside this handler.
                    case PowerUpEnum.LightningBolt:
                        if( !e.Piece.AttachedItemHandled )
                        {
                            // set that this item has been handled.
                            e.Piece.AttachedItemHandled = true;

                            // create our bolt, collect all the items that would be affected.
                            LightningBoltPowerUp bolt = new LightningBoltPowerUp( this );

                            // record the blast in our statistics.
                            GameEngine.StatisticEngine.Add("PowerUp/LightningBoltBlast", string.Empty);

                            // get all the pieces in our location.
                            PieceGroup LightningBoltGroup = bolt.GetLightningBoltGroup( e.X );

                            // solve these pieces. (does not register group statistics )
                            SolveGroup( LightningBoltGroup, false );

                            // destroy these pieces.
                            DestoryPiecesInGroup( LightningBoltGroup );
                        }
                        break;

                    case PowerUpEnum.Chompo:
                        e.Piece.AttachedItemHandled = true;
                        RaiseChompoAppearingEvent();
                        break;

                    // A power-up not listed here throws, so a new PowerUpEnum value needs its own
                    // case.
                    default:
                        throw new NotImplementedException( "This powerup type is not yet supported." );
                }
            }
        }

        /// <summary>
        /// A Dictionary of Scenario-specific values.
        /// </summary>
        public Dictionary<string, object> KeyValues;

        public PerkInfo Perks { get; private set; }
        
        /// <summary>
        /// Returns the queue of pieces the player is currently set to use.
        /// </summary>
        public GamePieceQueue PieceQueue { get; protected set; }

        /// <summary>
        /// Returns the represented area of the player's game board.
        /// </summary>
        public GamePieceBoard GameBoard
        {
            get;
            protected set;
        }

        /// <summary>
        /// The piece-mover has all of the logic to move pieces down, left, right, rotate it, etc.
        /// </summary>
        public IPieceMover CurrentPieceMover
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the default piece mover.
        /// </summary>
        public IPieceMover DefaultPieceMover
        {
            get;
            internal set;
        }

        /// <summary>
        /// The current total number of points this player has.
        /// </summary>
        public int PointTotal { get; set; }

        /// <summary>
        /// A plug-in timer for time stop.
        /// </summary>
        public ITimer TimeStopperTimer { get; set; }

        /// <summary>
        /// Gets the dictionary of our items.
        /// </summary>
        public ItemsList Items { get; private set; }

        /// <summary>
        /// Gets the object that this player is currently working with to get certain objects and settings.
        /// </summary>
        public IGameEngine GameEngine { get; private set; }

        /// <summary>
        /// Gets the puzzle solver.
        /// </summary>
        public IPuzzleSolver PuzzleSolver { get; private set; }

        /// <summary>
        /// Gets the game rules this player is concered with.
        /// </summary>
        public IGameRulesProvider RulesProvider { get; private set; }

        /// <summary>
        /// Gets the Player's DelaySolvingAbility, which controls how long the player can delay filling up their gameboard.
        /// </summary>
        public DelaySolvingAbility DelaySolvingAbility { get; private set; }

        #region player actions

        /// <summary>
        /// event that can be fired when this player has lost the game.
        /// </summary>
        public event EventHandler<EventArgs> PlayerDied;

        /// <summary>
        /// gets whether or not you can order the CommandPiece to activate.
        /// (will always be true in single player applications).
        /// </summary>
        public bool CanActivateCommandPiece
        {
            get { return true; }
        }

        /// <summary>
        /// whether or not this player has their delay solving enabled.
        /// </summary>
        public bool IsDelayingSolves
        {
            get
            {
                return DelaySolvingAbility.IsDelaying;
            }
            set
            {
                // The delay ability is told whether a time stop is currently active.
                if (value == true)
                    DelaySolvingAbility.BeginDelaySolving(m_TimeStop != null);
                else
                    DelaySolvingAbility.EndDelaySolving(m_TimeStop != null);
            }
        }

        /// <summary>
        /// whether or not this player is currently allowed to delaysolve.
        /// </summary>
        public bool CanDelaySolves
        {
            get { return DelaySolvingAbility.CanDelaySolve; }
        }

        #endregion

        #region Events

        /// <summary>
        /// raised during the SolveGroups process, to tell everyone how many points were awarded for solving a group,
        /// and to place the points on the gameboard.
        /// </summary>
        public event EventHandler<BonusPointsEventArgs> BonusPointsAwarded;

        public void AddBonusPoints( string message, int score )
        {
            // The total is updated before the event is raised, so handlers see the new score.
            this.PointTotal += score;

            if( BonusPointsAwarded != null )
                BonusPointsAwarded( this, new BonusPointsEventArgs( message, score ) );
        }

        #endregion

        #region Solved group handling code

        /// <summary>
        /// This event is raised when a piece group has been solved.  All listeners can receive the pieces that
        /// were solved in this group, and what their piece types were.
        /// </summary>
        public event EventHandler<PieceGroupDestroyedEventArgs> GroupSolved;

        /// <summary>
        /// This event is raised when a piece group has been solved, as well as any subgroups that were created in the
        /// process.
        /// </summary>
        public event EventHandler<GroupAndSubGroupsDestroyedEventArgs> GroupAndSubGroupsSolved;

        /// <summary>
        /// Call this function to have the engine to check for solve opportunities.
        /// </summary>
        public void CheckForSolvedPieces()
        {
            // don't do anything if we are delaying.
            if( IsDelayingSolves )
                return;
            
            // Have our puzzlesolver get all our currently solved pieces, and find a variety of data about them.
            List<PieceGroup> pieceGroups = PuzzleSolver.FindSolvedPieceGroups();

            // Pieces are only destroyed after every group has been processed. This lets
            // FindSubGroupsAfterSolve still see the board and solver state from this pass.
            List<PieceGroup> groupsToUse = new List<PieceGroup>();

            foreach( PieceGroup group in pieceGroups )
            {
                // Groups smaller than NumPiecesForPoints are neither scored nor destroyed.
                if( group.Count >= Constants.NumPiecesForPoints )
                {
                    // solve the group, giving it points and raising the 1st set of solve events.
                    SolvedGroupInfo mainGroup = SolveGroup( group );

                    // build our collection of sub-groups.
                    List<SolvedGroupInfo> subGroups = new List<SolvedGroupInfo>();
                    
                    // store our group to be destroyed.
                    groupsToUse.Add( group );

                    // find our sub-groups
                    List<PieceGroup> subPieceGroups = PuzzleSolver.FindSubGroupsAfterSolve( group );
                    // A solver can return null to mean there are no sub-groups.
                    if( subPieceGroups != null )
                    {
                        foreach( PieceGroup subGroup in subPieceGroups )
                        {
                            // solve each of the sub-groups, add them to the subgroups for the later
                            // combined-event.
                            SolvedGroupInfo subGroupInfo = SolveSubGroup( subGroup );
                            subGroups.Add( subGroupInfo );

                            // store the subGroup to be destroyed.
                            groupsToUse.Add( subGroup );
                        }
                    }

                    // we want to raise our groupandsubgroups events.
                    if( GroupAndSubGroupsSolved != null )
                    {
                        string congratulationString = string.Empty;

                        // A congratulation is only fetched when someone is listening and the group
                        // has more than 10 pieces. Otherwise the string stays empty.
                        if( group.Count > 10 )
                            congratulationString = GameEngine.GetRandomCongratulations();

                        GroupAndSubGroupsSolved( this, new GroupAndSubGroupsDestroyedEventArgs( mainGroup, congratulationString, subGroups.ToArray() ) );
                    }
                }
            }

            // cleanup all the groups again, destroying the pieces.
            foreach( PieceGroup group in groupsToUse )
                DestoryPiecesInGroup( group );
        }

        /// <summary>
        /// solves a group, raises GroupSolved event, and records the group statistics in the game's statistic engine.
        /// </summary>
        protected SolvedGroupInfo SolveGroup( PieceGroup group )
        {
            // The statistic reads group[0], so any group solved through this overload must hold at
            // least one piece.
            return SolveGroup( group, true );
        }

        /// <summary>
        /// solves a group, and raises the 'GroupSolved' event, returns the score awarded for this group.
        /// (if addGroupStatistic = true, the group's statistics will be saved, otherwise they will not be).
        /// </summary>
        /// <param name="group"></param>
        /// <param name="addGroupStatistic"></param>
        /// <returns>information about the group that was just added, including the score awarded.</returns>
        protected SolvedGroupInfo SolveGroup(PieceGroup group, bool addGroupStatistic)
        {
            // add up the score from the group.
            int scoreToAdd = group.CalculateGroupPoints(Constants.PointsForFirstSolvedPieces, Constants.PointsPerPieceOver);

            // add this to the score.
            PointTotal += scoreToAdd;

            // info is the same as first arg, but also result number of pts this group is worth.
            SolvedGroupInfo info = new SolvedGroupInfo( group, scoreToAdd);

            // raise the groupsolved event, set the internal score accordingly.
            if (GroupSolved != null)
                GroupSolved(this, new PieceGroupDestroyedEventArgs(info));

            // raise the move count to our statistics.
            if (addGroupStatistic)
                GameEngine.StatisticEngine.Add(string.Format("Group/{0}", group[0].PieceName), group.Count);

            return info;
        }

        /// <summary>
        /// Solves a sub-group, and returns the score awarded for destroying this sub-group.
        /// </summary>
        protected SolvedGroupInfo SolveSubGroup( PieceGroup subGroup )
        {
            // Sub-groups score with their own bases. The score goes straight to PointTotal, so
            // BonusPointsAwarded is not raised. The statistic below reads subGroup[0], so the
            // sub-group must not be empty.
            int scoreToAdd = subGroup.CalculateGroupPoints( Constants.PointsPerPieceInSubGroup, Constants.PointsPerPieceInSubGroupOver );

            // add up the score for this group.
            PointTotal += scoreToAdd;

            if( GroupSolved != null )
                GroupSolved( this, new PieceGroupDestroyedEventArgs( new SolvedGroupInfo( subGroup, scoreToAdd ) ) );

            // raise the statistic for this group.
            GameEngine.StatisticEngine.Add( string.Format( "SubGroup/{0}", subGroup[0].PieceName ), subGroup.Count );
            // This is a new SolvedGroupInfo, separate from the one given to GroupSolved handlers.
            return new SolvedGroupInfo( subGroup, scoreToAdd );
        }

        /// <summary>
        /// Adds a piece to your game board, at a valid location.
        /// </summary>
        /// <param name="piece"></param>
        public void AddPenaltyPiece(IGamePiece piece)
        {
            int xLoc, yLoc;

            // find a random empty location on our board.
            GameBoard.FindRandomEmptyLocation(GameEngine.Rand, out xLoc, out yLoc);

            // -1 means no empty cell was found, and the penalty piece is then dropped.
            if (xLoc != -1 && yLoc != -1)
            {
                // add this piece to our board.
                GameBoard.AddPiece(piece, xLoc, yLoc, true);
            }
        }

        /// <summary>
        /// Destroys all the pieces in a group.  Faster than destroying them one-by-one by their location.
        /// </summary>
        /// <param name="group">the group to destroy.</param>
        private void DestoryPiecesInGroup(PieceGroup group)
        {
            // For each piece the whole board is scanned and compared by reference, and every cell
            // holding that piece is destroyed. Null entries are skipped.
            foreach (IGamePiece piece in group.PieceList)
            {
                if (piece == null)
                    continue;

                // find our piece and destroy it.
                for (int y = 0; y < Constants.NumVertPieces; y++)
                {
                    for (int x = 0; x < Constants.NumHorzPieces; x++)
                    {
                        if (GameBoard[x, y] != null && GameBoard[x, y] == piece)
                        {
                            GameBoard.DestroyPiece(piece, x, y);
                        }
                    }
                }
            }
        }

        #endregion

        #region ChompoPower Up

        /// <summary>
        /// event raised when this player is going to use the chompo power up.
        /// </summary>
        public event EventHandler<EventArgs> ChompoAppearingEvent;

        /// <summary>
        /// raises the PlayerDied event.
        /// </summary>
        public void PlayerHasDied()
        {
            // raise the event.
            if (PlayerDied != null)
                PlayerDied(this, EventArgs.Empty);
        }

        /// <summary>
        /// returns a 'new' bomb object so that it can be used by your game screen.
        /// returns null if you are out of bombs.
        /// </summary>
        /// <returns></returns>
        public BombPowerUp UseBomb()
        {
            // Each use consumes one bomb. Returns null when none are left.
            if (Items.HasItem(PowerUpEnum.Bomb))
            {
                // take away a bomb.
                Items.RemoveItem(PowerUpEnum.Bomb);

                // create our bomb object for use.
                BombPowerUp bomb = new BombPowerUp(this, GameEngine);

                return bomb;
            }

            return null;
        }

        /// <summary>
        /// returns a 'new' airstrike object so that it can be used by your game screen.
        /// returns null if you don't have any airstrikes.
        /// </summary>
        /// <returns></returns>
        public AirstrikePowerUp UseAirstrike()
        {
            // Each use consumes one airstrike. Returns null when none are left.
            if (Items.HasItem(PowerUpEnum.Airstrike))
            {
                // take away an airstrike.
                Items.RemoveItem(PowerUpEnum.Airstrike);

                // create our airstrike object for use.
                AirstrikePowerUp airstrike = new AirstrikePowerUp(this, GameEngine);

                return airstrike;
            }

            return null;
        }

        /// <summary>
        /// Returns the stop-clock object so that the player can use it.
        /// </summary>
        /// <returns>
        /// Returns null if they player doesn't have the powerup,
        /// or if one is currently in progress.
        /// otherwise returns the object.</returns>
        public TimeStopPowerUp UseTimeStop()
        {
            // Only one time stop can run at a time. m_TimeStop stays set until time starts again.
            if (Items.HasItem(PowerUpEnum.TimeStop) && m_TimeStop == null)
            {
                Items.RemoveItem(PowerUpEnum.TimeStop);

                // create our timestop object and record it so we can update it.
                m_TimeStop = new TimeStopPowerUp(this, GameEngine);

                // record our events, because we need to pause our delay solve gauge in the timestop.
                m_TimeStop.TimeStopped += OnTimeStopped;
                // Handlers are attached before PerformPowerUp, so a TimeStopped event raised
                // during it still pauses the delay gauge.
                m_TimeStop.TimeStarting += OnTimeStarting;

                // applythe timestop to our player, we're done.
                m_TimeStop.PerformPowerUp();

                return m_TimeStop;
            }

            return null;
        }

        /// <summary>
        /// pauses the delay solving gauge, when time is stopped.
        /// </summary>
        private void OnTimeStopped(object sender, EventArgs e)
        {
            DelaySolvingAbility.PauseDelaySolving();
        }

        /// <summary>
        /// resumes the delay solving gauge when time starts again.
        /// </summary>
        private void OnTimeStarting(object sender, EventArgs e)
        {
            DelaySolvingAbility.ResumeDelaySolving();

            // Detaching and clearing m_TimeStop stops Update from forwarding time to it and allows
            // another time stop to be used.
            m_TimeStop.TimeStopped -= OnTimeStopped;
            m_TimeStop.TimeStarting -= OnTimeStarting;

            m_TimeStop = null;
        }

        #endregion

        #region multiplayer powerups

        /// <summary>
        /// event that is raised when this player has cleared a powerup that will be used on opponents.
        /// </summary>
        public event EventHandler<AttackOtherPlayerEventArgs> AttackOtherPlayerEvent;

        /// <summary>
        /// called when the gameScreen has detected a powerup ater a group that will affect the other player.
        /// </summary>
        /// <param name="args"></param>
        public void RaiseAttackOtherPlayerEvent( AttackOtherPlayerEventArgs args )
        {
            if( AttackOtherPlayerEvent != null )
                AttackOtherPlayerEvent( this, args );
        }

        /// <summary>
        /// raises the event that tells everyone the chompo power up is appearing.
        /// </summary>
        public void RaiseChompoAppearingEvent()
        {
            if (ChompoAppearingEvent != null)
                ChompoAppearingEvent( this, EventArgs.Empty );
        }

        #endregion

        /// <summary>
        /// The current time-stopper being used, this is used to keep track of whether or not our time stopped is still available.
        /// </summary>
        private TimeStopPowerUp m_TimeStop;
    }
}
