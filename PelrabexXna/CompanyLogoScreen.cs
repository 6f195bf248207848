/*
 * Shows a logo that fades in, holds, then fades out before switching to the title screen. OnLoad
 * queues the fade-in. When the fade-in ends, a three-second timer starts and a sound plays. Either
 * that timer or a Start or A press on any connected gamepad calls FadeDownLogo, which queues the
 * fade-out once. When the fade-out ends, menu music starts and the screen switches to
 * "TitleScreen". The delay timer is only created after the fade-in, so OnUpdate skips it until
 * then.
 */
namespace PelrabexXna
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using SelbeVan.Common;
    using SelbeVan.Xna;

    /// <summary>
    /// This class represents a splash screen where 
    /// company logos would be posted.
    /// </summary>
    public class CompanyLogoScreen : GameScreenBase
    {
        #region Fields

        SpriteBatch spriteBatch;
        IAnimation m_FadeInAnim;
        IAnimation m_FadeOutAnim;
        ITimer m_DelayTimer;
        ISprite m_Logo;

        #endregion

        public override string ScreenName
        {
            get { return "CompanyLogoScreen"; }
        }

        #region Events

        protected override void OnLoad()
        {
            // Create a new SpriteBatch, used for drawing textures.
            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            m_Logo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("SelbeVanLogo"));
            m_Logo.LoadContent(m_ContentManager);
            // Traced for a logo scaled to 400 by 200: the position becomes (1920 - 200, 1080 -
            // 100) = (1720, 980).
            m_Logo.Position = new Vector2(1920 - m_Logo.ScaledWidth / 2, 1080 - m_Logo.ScaledHeight / 2);
            m_FadeInAnim = AnimationLoader.CreateIAnimation("LogoFadeInAnim");
            m_FadeInAnim.AnimationFinished += OnAppearAnimDone;
            m_Logo.EnqueueAnimation(m_FadeInAnim);
            base.OnLoad();
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (m_DelayTimer != null)
            {
                m_DelayTimer.Update(gameTime.ElapsedGameTime);
            }

            // Covers PlayerIndex.One through PlayerIndex.Four (values 0 to 3). Holding the button
            // across frames calls FadeDownLogo repeatedly, but its guard lets only the first call
            // act.
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)i);

                if (state.IsConnected == true)
                {
                    if (state.IsButtonDown(Buttons.Start) == true || state.IsButtonDown(Buttons.A) == true)
                    {
                        FadeDownLogo();                        
                    }
                }
            }

            m_Logo.UpdateSprite(gameTime);
        }

        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Black);
        }

        public override void OnDraw()
        {
            base.OnDraw();
            // Everything is drawn through a scale matrix built from the base screen's
            // m_ScaleFactor, so the logo's Position is in the unscaled coordinate space.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, Matrix.CreateScale(m_ScaleFactor));
            m_Logo.DrawSpriteDuringSpriteBatch(spriteBatch);
            spriteBatch.End();
        }

        #endregion


        private void OnAppearAnimDone(object sender, EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            // Detaching the handler keeps the fade-in completion from being handled more than
            // once.
            anim.AnimationFinished -= OnAppearAnimDone;

            m_DelayTimer = new SelbeVan.Common.Timer();
            m_DelayTimer.Interval = TimeSpan.FromSeconds(3.0f);
            m_DelayTimer.TimerFired += OnDelayTimerFired;
            m_DelayTimer.StartTimer();
            PelrabexGame.Audio.PlaySound("SelbeVan");
        }

        private void OnDelayTimerFired(object sender, EventArgs e)
        {
            FadeDownLogo();
        }

        private void FadeDownLogo()
        {
            // This guard makes the fade-out start only once: later button presses or a late timer
            // firing return here.
            if (m_FadeOutAnim != null)
            {
                return;
            }

            // The timer is still null if a button is pressed during the fade-in. Otherwise it is
            // stopped and detached so it cannot trigger a second fade.
            if (m_DelayTimer != null)
            {
                m_DelayTimer.StopTimer();
                m_DelayTimer.TimerFired -= OnDelayTimerFired;
            }

            m_FadeOutAnim = AnimationLoader.CreateIAnimation("LogoFadeOutAnim");
            // The start offset grows as opacity falls. At opacity 255 the offset is 0. At opacity
            // 0 it is EndTimeMS. At opacity 51 with EndTimeMS of 1000, it is (255 - 51) / 255 *
            // 1000 = 800 ms, so a partly faded-in logo enters the fade-out part of the way
            // through.
            int startTime = (int)((((float)byte.MaxValue - m_Logo.Opacity) / (float)byte.MaxValue) * m_FadeOutAnim.EndTimeMS);
            m_FadeOutAnim.AnimationFinished += OnDisappearAnimDone;
            m_Logo.EnqueueAnimation(m_FadeOutAnim, startTime);
        }

        private void OnDisappearAnimDone(object sender, EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            anim.AnimationFinished -= OnDisappearAnimDone;

            // Menu music is started before the switch, so the title screen opens with it already
            // playing.
            PelrabexGame.Audio.PlayMenuMusic();
            SwitchToScreen("TitleScreen");
        }
    }
}
