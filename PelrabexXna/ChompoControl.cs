/*
 * Drives the on-screen side of one Chompo power-up for a player, with the game logic held in a
 * Pelrabex.Chompo created at construction. Display runs in phases chained through animation and
 * timer callbacks: a portrait appears, holds for two seconds and disappears, then a board sprite
 * steps one column at a time alongside the logic. When the logic raises ChompoDone, the sprite
 * slides off and ChompoDoneDisplaying is raised. LoadContent must be called before Update or Draw,
 * because it creates both sprites and queues the first animation that starts the chain.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Common;
using SelbeVan.Xna;

namespace PelrabexXna
{
    public class ChompoControl
    {
        #region Public Properties
        /// <summary>
        /// True from construction until the portrait's disappear animation ends; it decides whether
        /// Update and Draw use the portrait or the board sprite.
        /// </summary>
        public bool IsInPortraitMode { get; private set; }
        #endregion

        #region Instance Fields

        // Graphics
        ISprite m_ChompoPortrait;
        ISprite m_ChompoSprite;

        /// <summary>
        /// Stays null until the portrait's appear animation finishes, so Update skips it until
        /// then.
        /// </summary>
        ITimer m_DelayTimer;

        // Logic
        Pelrabex.Chompo m_Chompo;

        Pelrabex.IGameEngine m_GameEngine;

        PlayerControlBase m_PlayerCtrl;
        /// <summary>
        /// One animation object reused for every move; its AnimationFinished handler decides
        /// whether another step follows or the display ends.
        /// </summary>
        SelbeVan.Xna.Vector2Animation m_SpriteAnim;

        /// <summary>
        /// Stays null until the power-up starts, so OnChompoDone checks it before stopping.
        /// </summary>
        Cue m_EatingCue;
        #endregion

        #region Public Methods
        public ChompoControl(PlayerControlBase player, Pelrabex.IGameEngine engine)
        {
            m_Chompo = new Pelrabex.Chompo(player.Player, engine);

            // Random.Next excludes its upper bound, so the row is 0 to BoardHeight - 3; with a
            // height of 10 that gives rows 0 to 7.
            m_Chompo.SetupChompo(engine.Rand.Next(0, player.Player.GameBoard.BoardHeight - 2), false, System.TimeSpan.FromMilliseconds(300));

            m_Chompo.ChompoStarting();

            // The handler touches the board sprite and m_SpriteAnim, which LoadContent and
            // OnDisappearAnimDone create.
            m_Chompo.ChompoDone += new System.EventHandler<System.EventArgs>(OnChompoDone);


            m_PlayerCtrl = player;
            m_GameEngine = engine;

            IsInPortraitMode = true;
            PelrabexGame.Audio.PlaySound("ChompoPortraitAppears");
        }

        void OnChompoDone(object sender, System.EventArgs e)
        {
            // Swapping the handler stops the step-by-step chain, so the next finished move ends
            // the display instead of starting another step.
            m_ChompoSprite.DequeueAnimation(AnimPropertyEnum.Position);
            m_SpriteAnim.AnimationFinished -= OnChompoPosAnimDone;
            m_SpriteAnim.AnimationFinished += OnLastPosAnimDone;




            m_ChompoSprite.EnqueueAnimation(AnimationLoader.CreateIAnimation(
                GameContext.Resources.GetResource<AnimationConfig>("ChompoSpriteDisappearAnim")));

            Vector2 currentPos = m_ChompoSprite.Position;
            // Slides 50 pixels right over 500 ms from wherever the sprite stopped, queued after
            // the disappear animation.
            Vector2 goalPos = currentPos + new Vector2(50, 0);

            m_SpriteAnim.InitializeAnimation(
                currentPos, goalPos, 0, 500, 
                AnimPlayEnum.Once, 0, AnimPropertyEnum.Position, AnimPropertyUpdateTypeEnum.Absolute);

            m_ChompoSprite.EnqueueAnimation(m_SpriteAnim);

            if (m_EatingCue != null)
            {
                m_EatingCue.Stop(AudioStopOptions.AsAuthored);
            }

            PelrabexGame.Audio.PlaySound("ChompoDisappears");
        }

        /// <summary>
        /// Runs only after OnChompoDone has swapped in this handler, so it marks the end of the
        /// whole display.
        /// </summary>
        void OnLastPosAnimDone(object sender, System.EventArgs e)
        {
            if (ChompoDoneDisplaying != null)
            {
                ChompoDoneDisplaying.Invoke(this, System.EventArgs.Empty);
            }
        }
                

        #endregion

        #region IGameComponent Members

        public void LoadContent(ContentManager mgr)
        {
            m_ChompoPortrait = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("ChompoPortrait"));
            m_ChompoPortrait.LoadContent(mgr);

            IAnimation chompoAppear = 
                AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ChompoPortraitAppearAnim"));

            chompoAppear.AnimationFinished += new System.EventHandler<System.EventArgs>(OnAppearAnimDone);
            m_ChompoPortrait.EnqueueAnimation(chompoAppear);


            m_ChompoSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("ChompoSprite"));
            m_ChompoSprite.LoadContent(mgr);


        }

        void OnAppearAnimDone(object sender, System.EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            // Unsubscribing keeps this handler from running again if the animation object finishes
            // a second time.
            anim.AnimationFinished -= OnAppearAnimDone;

            m_DelayTimer = new Timer();
            m_DelayTimer.Interval = System.TimeSpan.FromSeconds(2);
            m_DelayTimer.TimerFired += new System.EventHandler(OnDelayTimerFired);
            m_DelayTimer.StartTimer();
        }

        void OnDelayTimerFired(object sender, System.EventArgs e)
        {
            // The timer is stopped and unhooked so it fires only once; Update keeps updating it,
            // but it no longer starts anything.
            m_DelayTimer.StopTimer();
            m_DelayTimer.TimerFired -= OnDelayTimerFired;

            IAnimation chompoDisappear =
                AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ChompoPortraitDisappearAnim"));

            m_ChompoPortrait.EnqueueAnimation(chompoDisappear);
            chompoDisappear.AnimationFinished += new System.EventHandler<System.EventArgs>(OnDisappearAnimDone);
        }

        void OnDisappearAnimDone(object sender, System.EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            anim.AnimationFinished -= OnDisappearAnimDone;

            // From here on, Update and Draw switch from the portrait to the board sprite.
            IsInPortraitMode = false;

            m_SpriteAnim = new Vector2Animation();
            m_SpriteAnim.AnimationFinished += new System.EventHandler<System.EventArgs>(OnChompoPosAnimDone);

            // The first move runs from the Chompo's current column to the next one on its row;
            // OnChompoPosAnimDone repeats this after each move.
            SetupPosAnimForSprite(m_Chompo.CurrentBoardX, m_Chompo.BoardY, m_Chompo.CurrentBoardX + 1, m_Chompo.BoardY);

            m_ChompoSprite.EnqueueAnimation(AnimationLoader.CreateIAnimation(
                GameContext.Resources.GetResource<AnimationConfig>("ChompoSpriteAppearAnim")));



            // The logic power-up starts only once the sprite is ready, so ChompoDone cannot reach
            // a null sprite or animation.
            m_Chompo.DoPowerUp();

            m_EatingCue = PelrabexGame.Audio.PlaySound("ChompoChomps");

        }

        private void SetupPosAnimForSprite(int sx, int sy, int dx, int dy)
        {

            // Removes any position animation still queued so that only one move is active at a
            // time.
            m_ChompoSprite.DequeueAnimation(AnimPropertyEnum.Position);

            // Lifts the sprite by a quarter of its scaled height, for example -16 for a height of
            // 64.
            float offsetY = 0 - (m_ChompoSprite.ScaledHeight / 4f);

            Vector2 start = m_PlayerCtrl.GameBoardControl.GetCommandPiecePosFromBoardPos(sx, sy);
            start.Y = start.Y + offsetY; ;

            Vector2 end = m_PlayerCtrl.GameBoardControl.GetCommandPiecePosFromBoardPos(dx, dy);
            end.Y = end.Y + offsetY;

            // The 300 ms duration matches the value passed to SetupChompo in the constructor.
            m_SpriteAnim.InitializeAnimation(start, end, 0, 300, AnimPlayEnum.Once, 0, AnimPropertyEnum.Position, AnimPropertyUpdateTypeEnum.Absolute);

            m_ChompoSprite.EnqueueAnimation(m_SpriteAnim, 0, false);
            // Runs one sprite update with a zero-elapsed GameTime right after the move is queued.
            m_ChompoSprite.UpdateSprite(new GameTime());
        }

        void OnChompoPosAnimDone(object sender, System.EventArgs e)
        {
            SetupPosAnimForSprite(m_Chompo.CurrentBoardX, m_Chompo.BoardY, m_Chompo.CurrentBoardX + 1, m_Chompo.BoardY);
        }

        public void Update(GameTime elapsedTime)
        {
            if (m_DelayTimer != null)
            {
                m_DelayTimer.Update(elapsedTime.ElapsedGameTime);
            }
            
            // update the logic
            m_Chompo.Update(elapsedTime.ElapsedGameTime);

            if (IsInPortraitMode)
            {
                m_ChompoPortrait.UpdateSprite(elapsedTime);
            }
            else 
            {
                m_ChompoSprite.UpdateSprite(elapsedTime);
            }

        }

        public void Draw(SpriteBatch batch)
        {
            if (IsInPortraitMode)
            {
                m_ChompoPortrait.DrawSpriteDuringSpriteBatch(batch);
            }
            else
            {
                SpriteEffects effect = SpriteEffects.None;

                // The sprite is drawn mirrored when the Chompo travels left to right.
                if (m_Chompo.LeftToRight)
                {
                    effect = SpriteEffects.FlipHorizontally;
                }
                
                m_ChompoSprite.DrawSpriteDuringSpriteBatch(batch, Vector2.Zero, effect);
            }
        }
        #endregion



        #region Events
        /// <summary>
        /// Raised once, after the final slide-off animation ends.
        /// </summary>
        public event System.EventHandler<System.EventArgs> ChompoDoneDisplaying;
        #endregion
    }
}
