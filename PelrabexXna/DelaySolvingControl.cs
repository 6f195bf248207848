/*
 * Shows a gauge of a player's delay-solving time and plays the sounds that go with it. LoadContent
 * must run before Update, Draw or any Position assignment, since all of them use the sprites and
 * texture it creates. Update turns the remaining time into a strip height, and Draw renders that
 * strip. ToggleDelaySolve switches delaying on the Player and keeps the looping in-progress cue in
 * m_RunningDelaySolve, so the ability's events can silence it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using Pelrabex;
using Microsoft.Xna.Framework.Audio;

namespace PelrabexXna
{
    public class DelaySolvingControl
    {       
        /// <summary>
        /// Keeps the player's DelaySolvingAbility and subscribes to both of its events here, so the
        /// ability must already exist on the player.
        /// </summary>
        public DelaySolvingControl(Player player)
        {
            this.Player = player;
            this.DelayAbility = player.DelaySolvingAbility;
            this.DelayAbility.RestoringDone += OnDelayAbilityRestored;
            this.DelayAbility.DelaySolveEmpty += OnDelayAbilityEmpty;
        }

        /// <summary>
        /// Raised when the ability runs out: the in-progress cue is stopped before the power-down
        /// sound plays.
        /// </summary>
        void OnDelayAbilityEmpty(object sender, EventArgs e)
        {
            StopRunningDelaySound(m_RunningDelaySolve);
            GameContext.Audio.PlaySound("powerdown");
        }

        void OnDelayAbilityRestored(object sender, EventArgs e)
        {
            StopRunningDelaySound(m_RunningDelaySolve);
            GameContext.Audio.PlaySound("bing1");
        }       

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager mgr)
        {
            // The background is loaded first because m_TexOffset below is computed from its scaled
            // width.
            m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("DelayingBackground"));
            m_Background.LoadContent(mgr);

            aButton = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("AButton"));
            aButton.LoadContent(mgr);
            aButton.EnqueueAnimation(AnimationLoader.CreateIAnimation("DelaysolveButtonScaleAnim"));

            m_ButtonOffset = new Vector2(0, 0);

            m_Contents = mgr.Load<Texture2D>("delayingContents3");
            this.ContentsLength = m_Contents.Height; 
            // Y is 32 plus the full texture height, so the anchor sits at the far end of a
            // full-length strip; Draw mirrors the strip from this point with its -1 scale.
            m_ContentsOffset = new Vector2(13, 32 + ContentsLength);           
           
            // Used as the Draw origin, so the strip is shifted by half the background's scaled
            // width relative to m_ContentsPosition.
            m_TexOffset = new Vector2(m_Background.ScaledWidth / 2, 0);

            m_AmountAnim = new FloatAnimation(1f, 0f, 0, (int)DelayAbility.DelaySolvingMaxTime.TotalMilliseconds, AnimPlayEnum.Once, AnimPropertyEnum.Scale, AnimPropertyUpdateTypeEnum.Relative);
        }

        public void Update(GameTime gameTime)
        {
            aButton.UpdateSprite(gameTime);
            m_Background.UpdateSprite(gameTime);

            float percentAvailable;
            var timeLeft = DelayAbility.CurrentDelaySolvingTimeLeft;
          
             // Fraction of the full time still available, e.g. 2500 ms left of a 10000 ms maximum
             // gives 0.25; DelaySolvingMaxTime must be non-zero.
             percentAvailable = (float) (timeLeft.TotalMilliseconds/ DelayAbility.DelaySolvingMaxTime.TotalMilliseconds);

             // The source strip is 28 pixels wide and starts at the texture's top row; with
             // ContentsLength 200 and a fraction of 0.25 its height is 50, truncated by the int
             // cast.
             m_RemainingRect = new Rectangle(0, 0, 28, (int)(ContentsLength * percentAvailable));  


        }

        public void Draw(SpriteBatch batch)
        {
            m_Background.DrawSpriteDuringSpriteBatch(batch);

            // Both branches draw the same strip and differ only in tint: light yellow while
            // delaying, light green otherwise.
            if (DelayAbility.IsDelaying)
            {

                batch.Draw(
                  m_Contents,
                  m_ContentsPosition ,
                  m_RemainingRect,                
                  new Color(255, 255, 128),
                  0.0f,
                  m_TexOffset,
                  -1,
                  SpriteEffects.FlipVertically,
                  0.0f);
            }
            else
            {
                batch.Draw(
                  m_Contents,
                  m_ContentsPosition ,
                  m_RemainingRect,
                  Color.LightGreen,
                  0.0f,
                  m_TexOffset,
                  -1,
                  SpriteEffects.FlipVertically,
                  0.0f);

            }

            aButton.DrawSpriteDuringSpriteBatch(batch);
        }

        /// <summary>
        /// Starts delaying only when not already delaying and the player is allowed to; a call
        /// while delaying stops it, and in any other state nothing happens and no sound plays.
        /// </summary>
        public void ToggleDelaySolve()
        {
            if (!Player.IsDelayingSolves && Player.CanDelaySolves)
            {
                StopRunningDelaySound(m_RunningDelaySolve);
                // The returned cue is kept so the stop branch and both ability event handlers can
                // silence it later.
                this.m_RunningDelaySolve = GameContext.Audio.PlaySound("DelaySolveInProgress");
                PelrabexGame.Audio.PlaySound("ItemUsed");
                Player.IsDelayingSolves = true;
            }
            else if (Player.IsDelayingSolves)
            {
                StopRunningDelaySound(m_RunningDelaySolve);
                PelrabexGame.Audio.PlaySound("ItemUsed");
                Player.IsDelayingSolves = false;
            }
        }          

        public void StopDelaySolve()
        {
          
        }

        void StopRunningDelaySound(Microsoft.Xna.Framework.Audio.Cue runningCue)
        {
            if (runningCue != null)
            {
                runningCue.Stop(AudioStopOptions.Immediate);
                runningCue = null;
            }
        }

        Cue m_RunningDelaySolve;

        #region Attributes
        ISprite aButton;
        FloatAnimation m_AmountAnim;      
        Vector2 m_TexOffset;

        /// <summary>
        /// Moves the background, button and contents anchor together; the button offset is zero, so
        /// the button shares the background's position.
        /// </summary>
        public Vector2 Position
        {
            get { return m_Position; }
            set
            {
                m_Background.Position = value;
                aButton.Position = value + m_ButtonOffset;
                m_Position = value;
                m_ContentsPosition = value + m_ContentsOffset;
            }
        }

        Vector2 m_Position;
        Vector2 m_ContentsPosition;
        Vector2 m_ContentsOffset;
        Vector2 m_ButtonOffset;

        public int ContentsLength
        {
            get;
            set;
        }

        ISprite m_Background;
        Texture2D m_Contents;
        Rectangle m_RemainingRect;

        public Player Player
        {
            get;
            private set;
        }

        private DelaySolvingAbility DelayAbility
        {
            get;
            set;
        }

        

        #endregion
    }
}
