/*
 * Runs one player's on-screen view. Initialization builds the board, piece queue, item list,
 * delay-solving control and item background, and wires their events to Player. Each UpdatePlayer
 * call advances timers, runs the subclass input hook, and updates every control, active power-up
 * control and particle system. Drawing uses two SpriteBatch passes with the same transform, normal
 * blending then additive for particles, followed by board overlays. Each player action logs a
 * timestamp, calls a virtual On* hook, then acts on the board or Player. Power-up controls and
 * particle systems live in two lists that event handlers fill and empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;
using SelbeVan.Xna;
using System.Xml.Linq;
using SelbeVan.Xna.Particles;

using Pelrabex;
using PelrabexXna;

namespace PelrabexXna
{
    public class PlayerControlBase
    {
        #region Member Variables
        /// <summary>
        /// Particle systems drawn in the additive pass. OnDisplayExplosionParticles adds them and
        /// OnParticleSystemDead removes them.
        /// </summary>
        List<SelbeVan.Xna.Particles.ParticleSystem> m_ParticleSystems;
        /// <summary>
        /// Active bomb and airstrike controls. Each is updated and drawn every frame until its done
        /// handler removes it.
        /// </summary>
        List<IPowerUpControl> m_ItemSprites;

        ISprite m_ItemsBackgroundSprite;

        /// <summary>
        /// Accumulates game time for the once-per-second board trace and queue log.
        /// </summary>
        TimeSpan m_DebugPrintOutDelay;

        /// <summary>
        /// Time left before another airstrike is allowed. It is set to 600 ms on each attempt that
        /// passes the check and counts down in UpdatePlayer.
        /// </summary>
        TimeSpan m_AirstrikeDelay;

        /// <summary>
        /// Raised by DoShowInfoDialog when it has a subscriber.
        /// </summary>
        public EventHandler<ShowInfoDlgEventArgs> ShowInfoDlgEvent;

        Cue m_timeStopCue;
        /// <summary>
        /// Non-null while a time stop obtained here is running. IsTimeStopped reads it and
        /// OnTimeStarting clears it.
        /// </summary>
        TimeStopPowerUp m_TimeStop;

        /// <summary>
        /// Non-null only while a chompo is on screen. It is created on Player.ChompoAppearingEvent
        /// and cleared by OnChompoDoneDisplaying.
        /// </summary>
        protected ChompoControl chompo;
        /// <summary>
        /// Game time accumulated over UpdatePlayer calls, used as the millisecond timestamp in
        /// action logs.
        /// </summary>
        protected TimeSpan m_TimeAlive;
        #endregion

        #region Constructor
        #endregion

        #region Properties
        public GraphicsDevice GraphicsDevice { get; private set; }
        public ContentManager ContentManager { get; private set; }
        public Player Player { get; private set; }
        public IGameEngine GameEngine { get; private set; }

        public GameBoardControl GameBoardControl { get; private set; }
        public GamePieceQueueControl GamePieceQueueControl { get; private set; }
        public ItemListControl ItemsListControl { get; private set; }
        public DelaySolvingControl DelaySolvingControl { get; private set; }
        public SpriteFont Font { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        #endregion

        #region Initializer
        /// <summary>
        /// The properties are assigned first because the controls built below read Player,
        /// GameEngine and ContentManager. This method must run before UpdatePlayer or
        /// DrawPlayerControl, since it creates the lists and controls they use.
        /// </summary>
        protected virtual void InitializePlayerControl(GraphicsDevice gfxDevice, ContentManager contentManager, SpriteBatch batch, SpriteFont font,
            Player player, IGameEngine gameEngine)
        {
            GraphicsDevice = gfxDevice;
            ContentManager = contentManager;
            Player = player;
            GameEngine = gameEngine;
            Font = font;
            SpriteBatch = batch;

            // Get notifications about chompo events
            Player.ChompoAppearingEvent += new EventHandler<EventArgs>(OnChompoAppearingEvent);

            // Create and initialize all controls
            GameBoardControl = new GameBoardControl();
            GameBoardControl.InitializeGameBoard(GraphicsDevice, GameEngine, Player);
            GameBoardControl.LoadContent(ContentManager);
            
            // Get notification when gameboard updates and we should check for solved pieces
            GameBoardControl.ShouldCheckForSolved += new EventHandler<EventArgs>(OnShouldCheckForSolvedPieces);
            // Board piece explosions share the handler used by bombs and airstrikes; their
            // board-specific args are positioned there from the board location.
            GameBoardControl.GamePieceExplosionEvent += new EventHandler<AddParticleSystemEventArgs>(OnDisplayExplosionParticles);

            GamePieceQueueControl = new GamePieceQueueControl();
            GamePieceQueueControl.Initialize(Player.PieceQueue);
            GamePieceQueueControl.LoadContent(ContentManager);
            GamePieceQueueControl.ScreenPos = new Vector2(940, 450);

            ItemsListControl = new ItemListControl();
            ItemsListControl.Initialize(Player.Items);
            ItemsListControl.LoadContent(ContentManager);
            ItemsListControl.ScreenPos = new Vector2(940, 570);

            // The two lists start empty and fill as power-ups are used and explosions are
            // reported.
            m_ParticleSystems = new List<SelbeVan.Xna.Particles.ParticleSystem>();
            m_ItemSprites = new List<IPowerUpControl>();

            m_ItemsBackgroundSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("ItemsBackground"));
            m_ItemsBackgroundSprite.LoadContent(ContentManager);
            // The position is in the same coordinate space as the draw transform passed to
            // DrawPlayerControl.
            m_ItemsBackgroundSprite.Position = new Vector2(880, -50);

            DelaySolvingControl = new DelaySolvingControl(Player);
            DelaySolvingControl.LoadContent(ContentManager);
            DelaySolvingControl.Position = new Vector2(-170, 0);
            // Switching delay-solving on or off triggers the same solved-pieces check as a board
            // update.
            Player.DelaySolvingAbility.IsDelayingChanged += new EventHandler<EventArgs>(OnDelaySolvingChanged);
        }
        #endregion

        #region Update/Draw
        public void TEST_AddBolt(int column)
        {
            GameBoardControl.AddLightningBolt(column, 0);
        }

        void OnDelaySolvingChanged(object sender, EventArgs e)
        {
            Player.CheckForSolvedPieces();
        }

        void OnShouldCheckForSolvedPieces(object sender, EventArgs e)
        {
            Player.CheckForSolvedPieces();
        }

        protected virtual void OnUpdatePlayerActions(PlayerIndex index, GameTime gameTime)
        {
            // Do nothing by default.
        }

        /// <summary>
        /// The order is timers, then subclass input, then control updates, so an action taken this
        /// frame is reflected in the same frame's updates.
        /// </summary>
        public void UpdatePlayer(PlayerIndex index, GameTime gameTime)
        {
            m_TimeAlive = m_TimeAlive + gameTime.ElapsedGameTime;

            // The cooldown is only decremented while positive, so it ends at most one frame below
            // zero. With 16 ms frames, 600 ms reaches -8 ms after 38 frames.
            if (m_AirstrikeDelay > TimeSpan.Zero)
            {
                m_AirstrikeDelay -= gameTime.ElapsedGameTime;
            }

            // The base version does nothing; HumanPlayerControl reads controller input here.
            OnUpdatePlayerActions(index, gameTime);

            m_ItemsBackgroundSprite.UpdateSprite(gameTime);

            GameBoardControl.Update(gameTime);
            GamePieceQueueControl.Update(gameTime);
            ItemsListControl.Update(gameTime);
            DelaySolvingControl.Update(gameTime);

            // The chompo exists only between its appearing event and its done event.
            if (chompo != null)
            {
                chompo.Update(gameTime);
            }

            for (int i = 0; i < m_ItemSprites.Count; i++)
            {
                m_ItemSprites[i].Update(gameTime);
            }

            // Particle systems are updated here, not by the controls that created them. Systems
            // handed over through OnDisplayExplosionParticles depend on this loop to advance.
            for (int i = 0; i < m_ParticleSystems.Count; i++)
            {
                m_ParticleSystems[i].UpdateParticles(gameTime);
            }

            // Once per accumulated second, the board is traced and the queue logged. Subtracting
            // 1000 ms keeps the remainder, so a total of 1010 ms leaves 10 ms toward the next
            // print.
            m_DebugPrintOutDelay = m_DebugPrintOutDelay + gameTime.ElapsedGameTime;
            if (m_DebugPrintOutDelay.TotalMilliseconds > 1000)
            {
                m_DebugPrintOutDelay -= TimeSpan.FromMilliseconds(1000);
                Player.GameBoard.TraceOutGameBoard();

                Logs.GameView.Info("GPQueue: {0}", Player.PieceQueue);
            }
        }

        /// <summary>
        /// Draws the first pass with NonPremultiplied blending for sprites and controls, then a
        /// second Additive pass for particle systems. The same transform is used in both passes and
        /// for the board overlays.
        /// </summary>
        public void DrawPlayerControl(Matrix transform)
        {
            // The first drawing happens with all the non additive drawing app.
            SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, transform);

            m_ItemsBackgroundSprite.DrawSpriteDuringSpriteBatch(SpriteBatch);

            GamePieceQueueControl.DrawQueueDuringSpriteBatch(SpriteBatch);
            ItemsListControl.DrawQueueDuringSpriteBatch(SpriteBatch);
            DelaySolvingControl.Draw(SpriteBatch);

            GameBoardControl.Draw(SpriteBatch);

            for (int i = 0; i < m_ItemSprites.Count; i++)
            {
                m_ItemSprites[i].DrawControl(SpriteBatch);
            }

            if (chompo != null)
            {
                chompo.Draw(SpriteBatch);
            }

            // The first batch must end before the additive batch begins, because a SpriteBatch
            // cannot be begun twice.
            SpriteBatch.End();            

            // Do the second drawing that contains the additive pieces
            SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transform);

            for (int i = 0; i < m_ParticleSystems.Count; i++)
            {
                m_ParticleSystems[i].DrawParticles(SpriteBatch);
            }

            SpriteBatch.End();

            // Can't internally have different spritebatches in the sub components, so we'll paint them after and
            // before the rest of the drawing
            GameBoardControl.DrawOverlays(transform);
        }
        #endregion

        #region Player Driven Actions
        /// <summary>
        /// Each action method logs with the m_TimeAlive timestamp and calls its virtual hook before
        /// acting. A subclass therefore sees the action before the board changes.
        /// </summary>
        protected void MoveSelector(int xAmount, int yAmount)
        {
            Logs.GameView.Info("{0}: Move {1}, {2}", m_TimeAlive.TotalMilliseconds, xAmount, yAmount);

            OnMoveSelector(xAmount, yAmount);
            GameBoardControl.MoveSelector(xAmount, yAmount);
        }

        protected void DoPrimaryActivate()
        {
            Logs.GameView.Info("{0}: Primary Action", m_TimeAlive.TotalMilliseconds);

            OnPrimaryAction();
            GameBoardControl.ActivateSelector(PieceActivationType.Primary);
        }

        protected void DoSecondaryActivate()
        {
            Logs.GameView.Info("{0}: Secondary Action", m_TimeAlive.TotalMilliseconds);

            OnSecondaryAction();
            GameBoardControl.ActivateSelector(PieceActivationType.Secondary);
        }

        protected void ToggleDelaySolving()
        {
            Logs.GameView.Info("{0}: Toggle Delay Solving", m_TimeAlive.TotalMilliseconds);

            OnToggleDelaySolving();
            DelaySolvingControl.ToggleDelaySolve();
        }

        /// <summary>
        /// The hook runs whether or not a bomb is available. Player.UseBomb returning null means
        /// there is none, and only the not-available sound plays.
        /// </summary>
        protected void UseBomb()
        {
            Logs.GameView.Info("{0}: Use Bomb", m_TimeAlive.TotalMilliseconds);

            OnUseBomb();
            BombPowerUp bomb = Player.UseBomb();
            
            if (bomb != null)
            {
                PlaceBombAtSelector(bomb);
                PelrabexGame.Audio.PlaySound("ItemUsed");
            }
            else
            {
                GameContext.Audio.PlaySound("ItemNotAvailable");
            }
        }

        protected void UseAirstrike()
        {
            // When the cooldown has run out, it is reset before availability is checked, so an
            // attempt with no airstrike available still starts the 600 ms wait. Presses blocked by
            // the cooldown are only logged and never reach OnUseAirstrike.
            if ( m_AirstrikeDelay <= TimeSpan.Zero)
            {
                m_AirstrikeDelay = TimeSpan.FromMilliseconds(600);
                Logs.GameView.Info("{0}: Use Airstrike", m_TimeAlive.TotalMilliseconds);

                OnUseAirstrike();
                AirstrikePowerUp airstrike = Player.UseAirstrike();

                if (airstrike != null)
                {
                    CallAirstrike(airstrike);
                    GameContext.Audio.PlaySound("ItemUsed");
                }
                else
                {
                    GameContext.Audio.PlaySound("ItemNotAvailable");
                }
            }
            else
            {
                Logs.GameView.Info("{0}: Not allowing airstrike, it's toon soon!", m_TimeAlive.TotalMilliseconds);
            }
        }

        protected void UseTimeStop()
        {
            DoTimeStopEffect();
        }

        protected void DoTimeStopEffect()
        {
            Logs.GameView.Info("{0}: Use Timestop", m_TimeAlive.TotalMilliseconds);

            OnUseTimeStop();
            // A successful call replaces any stored time stop and subscribes OnTimeStarting on the
            // new one.
            TimeStopPowerUp timeStop = Player.UseTimeStop();

            if (timeStop != null)
            {
                m_TimeStop = timeStop;
                m_TimeStop.TimeStarting += new EventHandler<EventArgs>(OnTimeStarting);
                // The start cue is kept so OnTimeStarting can stop it when time resumes.
                m_timeStopCue = PelrabexGame.Audio.PlaySound("TimeStopStart");
                GameContext.Audio.PlaySound("ItemUsed");
            }
            else
            {
                GameContext.Audio.PlaySound("ItemNotAvailable");
            }
        }

        /// <summary>
        /// Wraps the dialog in ShowInfoDlgEventArgs and passes it to the ShowInfoDlgEvent
        /// subscriber.
        /// </summary>
        protected void DoShowInfoDialog(InfoDialog dlg)
        {
            if (ShowInfoDlgEvent != null)
            {
                ShowInfoDlgEvent(this, new ShowInfoDlgEventArgs(dlg));
            }
        }
        #endregion

        #region Actions Other Classes Can Override
        protected virtual void OnMoveSelector( int x, int y)
        {
            // Do nothing by default.
        }

        protected virtual void OnPrimaryAction()
        {
            // Do nothing by default.
        }

        protected virtual void OnSecondaryAction()
        {
            // Do nothing by default
        }

        protected virtual void OnToggleDelaySolving()
        {

        }

        protected virtual void OnUseBomb()
        {

        }

        protected virtual void OnUseAirstrike()
        {

        }

        protected virtual void OnUseTimeStop()
        {

        }

        /// <summary>
        /// True from a successful time stop until its TimeStarting event reaches OnTimeStarting.
        /// </summary>
        public bool IsTimeStopped
        {
            get { return m_TimeStop != null; }
        }
        #endregion

        #region Chompo/Timestop
        /// <summary>
        /// When a start cue was stored, this stops it, detaches from the time stop and drops the
        /// cue. It then always clears m_TimeStop, so IsTimeStopped turns false, and plays the end
        /// sound.
        /// </summary>
        void OnTimeStarting(object sender, EventArgs e)
        {
            if (m_timeStopCue != null)
            {
                m_timeStopCue.Stop(AudioStopOptions.AsAuthored);
                m_TimeStop.TimeStarting -= OnTimeStarting;
                m_timeStopCue = null;
            }

            m_TimeStop = null;
            PelrabexGame.Audio.PlaySound("TimeStopEnd");
        }

        /// <summary>
        /// Only one chompo is shown at a time; appearing events while one exists are ignored.
        /// </summary>
        protected void OnChompoAppearingEvent(object sender, EventArgs e)
        {
            if (chompo == null)
            {
                chompo = new ChompoControl(this, GameEngine);
                chompo.LoadContent(ContentManager);
                chompo.ChompoDoneDisplaying += new EventHandler<EventArgs>(OnChompoDoneDisplaying);
            }
        }

        protected void OnChompoDoneDisplaying(object sender, EventArgs e)
        {
            chompo = null;
        }
        #endregion
        
        #region Airstrike/Bombs
        /// <summary>
        /// Places a bomb and sets up an explosion a few seconds later.
        /// </summary>
        public void PlaceBombAtSelector(BombPowerUp bomb)
        {
            // The selector's board location is truncated to whole cells.
            int xBoard = (int)GameBoardControl.SelectorBoardLocation.X;
            int yBoard = (int)GameBoardControl.SelectorBoardLocation.Y;

            bomb.SetBombLocation(xBoard, yBoard);
            
            BombControl bombCtrl = new BombControl(bomb);
            // LoadContent must come before Position, because the setter uses the sprite and
            // particle system that LoadContent creates.
            bombCtrl.LoadContent(ContentManager, GameEngine.Rand);
            bombCtrl.Position = GameBoardControl.GetCommandPiecePosFromBoardPos( xBoard, yBoard );

            // Both events are wired before the control enters the list. The bomb's explosion
            // particles then reach m_ParticleSystems, and its done event removes it.
            bombCtrl.PowerUpDoneDisplaying += bombCtrl_PowerUpDoneDisplaying;
            bombCtrl.DisplayExplosionParticles += OnDisplayExplosionParticles;

            m_ItemSprites.Add(bombCtrl);
        }

        /// <summary>
        /// Shared by bombs, airstrikes and board piece explosions. Only the game-board subtype of
        /// the args is repositioned, from its board location. Other systems keep the position their
        /// sender gave them, such as a bomb's Position setter.
        /// </summary>
        void OnDisplayExplosionParticles(object sender, AddParticleSystemEventArgs e)
        {
            ParticleSystem system = e.ParticleSystem;

            AddGameBoardParticleSystemEventArgs gameBoardArgs = e as AddGameBoardParticleSystemEventArgs;
            if (gameBoardArgs != null)
            {
                system.Source.Position = new Vector3(
                        GameBoardControl.GetCommandPiecePosFromBoardPos(gameBoardArgs.BoardLocation.X, gameBoardArgs.BoardLocation.Y), 0);
            }

            // The dead handler is attached before the system enters the list, so the system
            // removes itself when it finishes.
            system.ParticleSystemDead += OnParticleSystemDead;
            m_ParticleSystems.Add(e.ParticleSystem);
        }

        /// <summary>
        /// The sender is cast with as, and the handlers assume it is an AirstrikeControl. Detaching
        /// both events and removing the control from the list ends its updates and drawing.
        /// </summary>
        void airstrikeCtrl_PowerUpDoneDisplaying(object sender, EventArgs e)
        {
            AirstrikeControl ctrl = sender as AirstrikeControl;
            ctrl.DisplayExplosionParticles -= OnDisplayExplosionParticles;
            ctrl.PowerUpDoneDisplaying -= airstrikeCtrl_PowerUpDoneDisplaying;
            m_ItemSprites.Remove(ctrl);
        }

        void bombCtrl_PowerUpDoneDisplaying(object sender, EventArgs e)
        {
            BombControl ctrl = sender as BombControl;
            ctrl.DisplayExplosionParticles -= OnDisplayExplosionParticles;
            ctrl.PowerUpDoneDisplaying -= bombCtrl_PowerUpDoneDisplaying;
            m_ItemSprites.Remove(ctrl);
        }

        /// <summary>
        /// Removes a finished system from the additive draw list. Remove returns false if the
        /// system is not present.
        /// </summary>
        void OnParticleSystemDead(object sender, EventArgs e)
        {
            ParticleSystem system = sender as ParticleSystem;
            m_ParticleSystems.Remove(system);
        }

        /// <summary>
        /// Eight destroy locations are set up, and the control is loaded and wired to both
        /// handlers, before DoPowerUp runs. The control then joins m_ItemSprites for updating and
        /// drawing.
        /// </summary>
        public void CallAirstrike(AirstrikePowerUp airstrike)
        {
            airstrike.SetupDestroyLocations(8);

            AirstrikeControl ctrl = new AirstrikeControl(airstrike);
            ctrl.LoadContent(ContentManager, GameEngine.Rand);
            ctrl.PowerUpDoneDisplaying += airstrikeCtrl_PowerUpDoneDisplaying;
            ctrl.DisplayExplosionParticles += OnDisplayExplosionParticles;

            airstrike.DoPowerUp();

            m_ItemSprites.Add(ctrl);
        }
    }
        #endregion
}
