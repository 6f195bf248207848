/*
 * Runs the title screen: a background, then a logo that waits for a first input, then a stack of
 * menus, with an attract-mode game started after 30 seconds without activity. OnLoad builds and
 * registers the menus, creates the background, publishes it through SharedBackground and loads the
 * logo. Each activation resets the timer and returns to the logo phase. OnUpdate moves from the
 * logo to the menus on input, and OnDraw layers the background, menus, logo and fade sprite in
 * that order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    public class TitleScreen : GameScreenBase
    {
        /// <summary>
        /// Assigned in OnLoad and also drawn by OptionsScreen, so it is null until this screen has
        /// loaded.
        /// </summary>
        public static ISprite SharedBackground
        {
            get;
            private set;
        }

        public override string ScreenName
        {
            get { return "TitleScreen"; }
        }


        protected override void OnLoad()
        {
            // The RequireJoystick config value replaces the default of true and is passed to the
            // logo-input check in OnUpdate.
            m_JoyStickRequired = SelbeVan.Common.XmlHelpers.GetBoolAttribute(GameContext.Config.GetResource("RequireJoystick"), "value");
            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            this.spriteFont = m_ContentManager.Load<SpriteFont>("BigFont");
            var mainMenu = UIControlLoader.LoadUIControl(GameContext.Resources.GetResource<DialogControlConfig>("MainMenu"), spriteFont) as DialogControl;
            UIControlLoader.AddControl(mainMenu);
            var selectDifficultyDlg = UIControlLoader.LoadUIControl(GameContext.Resources.GetResource<DialogControlConfig>("SelectDifficultySinglePlayerMenu"), spriteFont) as DialogControl;
            UIControlLoader.AddControl(selectDifficultyDlg);
            m_MenuStack = new MenuStack();
            m_MenuStack.Font = spriteFont;

            this.m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("PausedBackground"));
            this.m_Background.LoadContent(m_ContentManager);
            // Subtracts half the scaled size from (1920, 1080); a sprite 1000 wide and 600 tall
            // gets (1420, 780).
            this.m_Background.Position = new Vector2((1920) - (m_Background.ScaledWidth / 2), (1080) - (m_Background.ScaledHeight / 2));
            SharedBackground = this.m_Background;

            this.m_TitleLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("TitleLogo"));
            this.m_TitleLogo.LoadContent(m_ContentManager);
            this.m_InactiveTime = TimeSpan.Zero;
            this.StartFadeUp();
        }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            // Resetting here keeps time from an earlier visit from counting toward the 30-second
            // limit.
            m_InactiveTime = TimeSpan.Zero;
            //start logo anim
            var logoAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("LogoFadeInAnim"));
            this.m_TitleLogo.EnqueueAnimation(logoAnim);
            // Both flags start true, so every return to this screen shows the logo and waits for
            // input again before the menus appear.
            this.IsShowingLogo = true;
            this.IsOnLogoInput = true;
            PelrabexGame.Root.SetPresenceInfo(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.On_The_Title_Screen);
            base.OnActivated(args);

        }
       
        readonly TimeSpan TimeTilSwitchScreens = TimeSpan.FromSeconds(30);
        public override void OnUpdate(GameTime gameTime)
        {
            if (!PelrabexGame.Audio.IsPlayingMenuMusic)
            {
                PelrabexGame.Audio.PlayMenuMusic();
            }

            this.m_Background.UpdateSprite(gameTime);

            // While fading, only the background and fade sprite animate; the timer, logo, menus
            // and input checks are paused.
            if (!IsFading)
            {
                this.m_InactiveTime += gameTime.ElapsedGameTime;

                if (IsShowingLogo)
                {
                    this.m_TitleLogo.UpdateSprite(gameTime);
                }

                if (!IsOnLogoInput)
                {
                    if (m_MenuStack.Update(gameTime))
                    {
                        this.m_InactiveTime = TimeSpan.Zero;
                    }
                }

                if (IsOnLogoInput)
                {
                    var unmappedInput = InputManager.GetMenuInputAndRequireExplicitMapping(m_JoyStickRequired, gameTime);

                    if (unmappedInput)
                    {
                        // LogoFadeOutAnim must yield a ByteAnimation, or the cast gives null and
                        // the next line throws.
                        ByteAnimation fadeOutAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("LogoFadeOutAnim")) as ByteAnimation;
                        // Starting from the logo's current opacity avoids a jump when input
                        // arrives partway through the fade-in.
                        fadeOutAnim.StartingValue = m_TitleLogo.Opacity;
                        // When the fade ends, IsShowingLogo turns false, so the logo stops
                        // updating and drawing.
                        fadeOutAnim.AnimationFinished += new EventHandler<EventArgs>(OnLogoFadeOutFinished);
                        this.m_TitleLogo.EnqueueAnimation(fadeOutAnim);
                        IsOnLogoInput = false;

                        // On the first pass the stack is empty and gets the main menu; on later
                        // visits it is popped back to its base menu, with the first item selected.
                        if (m_MenuStack.Count == 0)
                        {
                            m_MenuStack.PushMenu(UIControlLoader.GetControl("MainMenu") as DialogControl);
                        }
                        else
                        {
                            m_MenuStack.PopTillBase();
                            m_MenuStack.TopMenu.SetSelectedItem(0);
                        }

                        this.m_InactiveTime = TimeSpan.Zero;
                    }
                }

                // The limit applies in both the logo and menu phases; the command receives an
                // empty argument array.
                if (m_InactiveTime > TimeTilSwitchScreens)
                {
                    GameContext.CommandMgr.ExecuteCommand("ShowAttractModeGame", new string[0]);
                }
            }
            else if (IsFading)
            {
                this.m_BlackSprite.UpdateSprite(gameTime);
            }

            base.OnUpdate(gameTime);
        }

        void OnLogoFadeOutFinished(object sender, EventArgs e)
        {
            IsShowingLogo = false;
        }

        public override void OnDraw()
        {
            base.OnDraw();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

            m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);

            // Menus are hidden during the logo phase, a faded-out logo is skipped, and the fade
            // sprite is drawn last so it covers everything.
            if (!IsOnLogoInput)
            {
                this.m_MenuStack.DrawDuringSpriteBatch(spriteBatch);
            }

            if (IsShowingLogo)
            {
                m_TitleLogo.DrawSpriteDuringSpriteBatch(spriteBatch);
            }

            if (IsFading)
            {
                m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);
            }

            spriteBatch.End();
        }

        private bool IsShowingLogo
        {
            set;
            get;
        }

        private bool IsOnLogoInput
        {
            get;
            set;
        }

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        TimeSpan m_InactiveTime;
        ISprite m_Background;
        ISprite m_TitleLogo;
        MenuStack m_MenuStack;

        protected bool m_JoyStickRequired = true;
    }
}
