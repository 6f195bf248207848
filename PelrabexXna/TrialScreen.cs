/*
 * Shows the trial screen: a background image with button prompts whose text depends on
 * Guide.IsTrialMode and on whether any signed-in gamer may purchase content. In trial mode, the
 * primary or close action opens the Marketplace for the pressing player when that player may buy,
 * and plays a refusal sound otherwise. The secondary action fades the screen down, after which the
 * game exits. Outside trial mode, any of those actions returns to the previous screen, or exits
 * when that fails. OnUpdate rebuilds the labels whenever the trial state changes.
 */
namespace PelrabexXna
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using SelbeVan.Common;
    using SelbeVan.Xna;
    using SelbeVan.Xna.Input;

    public class TrialScreen : GameScreenBase
    {
        #region Fields

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        ISprite m_Background;
        /// <summary>
        /// Set during OnLoad if any signed-in gamer then has AllowPurchaseContent, and never
        /// re-evaluated afterwards. It decides both whether the Buy prompt appears and whether
        /// purchase input is acted on.
        /// </summary>
        bool m_CanShowMarketPlace;
        FormattedLabel m_ExitLabel;
        FormattedLabel m_BuyLabel;
        /// <summary>
        /// Starts false, so the first update in trial mode sees a difference and calls SetupLabels
        /// again. After that, labels are rebuilt only when the trial state flips.
        /// </summary>
        bool m_LastTrialModeValue;

        #endregion

        private FormattedLabel AddLabel(string text, Vector2 scale)
        {
            FormattedLabel label = new FormattedLabel();
            label.Font = m_ContentManager.Load<SpriteFont>("BigFont");
            label.Color = Color.Yellow;
            // Each tag used in the prompt strings is registered here together with the resource
            // name the label pairs it with.
            label.AddFormat(@"<A>", "ALabelButton");
            label.AddFormat(@"<B>", "BLabelButton");
            label.AddFormat(@"<X>", "XLabelButton");
            label.AddFormat(@"<Y>", "YLabelButton");
            label.Text = text;
            label.Scale = scale;
            label.OnLoad(m_ContentManager);

            return label;
        }


        public override string ScreenName
        {
            get { return "TrialScreen"; }
        }

        protected override void OnLoad()
        {
            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            spriteFont = m_ContentManager.Load<SpriteFont>("MenuFont");

            m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("TrialScreen"));
            m_Background.LoadContent(m_ContentManager);
            // Uses the same placement arithmetic as the logo screen. For a background scaled to
            // 1920 by 1080, the position is (960, 540).
            m_Background.Position = new Vector2(1920 - m_Background.ScaledWidth / 2, 1080 - m_Background.ScaledHeight / 2);

            if (Gamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    SignedInGamer gamer = Gamer.SignedInGamers[i];
                    // One signed-in gamer with purchase privilege is enough to enable the Buy
                    // prompt.
                    if (gamer.Privileges.AllowPurchaseContent == true)
                    {
                        m_CanShowMarketPlace = true;
                    }
                }
            }

            SetupLabels();

            StartFadeUp();
            base.OnLoad();
        }


        #region Events

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            PelrabexGame.Audio.PlayMenuMusic();
            base.OnActivated(args);
        }

        #endregion

        #region GameTick Methods

        private void SetupLabels()
        {
            if (Guide.IsTrialMode == true)
            {
                if (m_CanShowMarketPlace == true)
                {
                    m_ExitLabel = AddLabel("<B>: Quit", new Vector2(1f, 1f));
                    // The two labels flank x = 960: Quit starts at 1080 and Buy, right-aligned by
                    // subtracting its width, ends at 840.
                    m_ExitLabel.Position = new Vector2(1080, 900);
                    m_BuyLabel = AddLabel("<A>: Buy", new Vector2(1f, 1f));
                    m_BuyLabel.Position = new Vector2(840 - m_BuyLabel.Width, 900);
                }
                else
                {
                    m_ExitLabel = AddLabel("<B>: Quit", new Vector2(1f, 1f));
                    // Centred on x = 960. For example, a label 300 pixels wide is placed at x =
                    // 810.
                    m_ExitLabel.Position = new Vector2(960 - m_ExitLabel.Width / 2, 900);
                    m_BuyLabel = null;
                }
            }
            else
            {
                m_ExitLabel = AddLabel("<A> / <B>: Back to Game.", new Vector2(1f, 1f));
                m_ExitLabel.Position = new Vector2(960 - m_ExitLabel.Width / 2, 900);
                m_BuyLabel = null;
            }

        }

        public override void OnUpdate(GameTime gameTime)
        {
            // Input is ignored while a fade runs, so a fade-down cannot be restarted or
            // interrupted by further presses.
            if (IsFading == false)
            {
                try
                {
                    if (m_LastTrialModeValue != Guide.IsTrialMode)
                    {
                        SetupLabels();
                    }

                    m_LastTrialModeValue = Guide.IsTrialMode;

                    if (Guide.IsTrialMode == true)
                    {
                        if (m_CanShowMarketPlace == true &&
                            (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction) == true || InputManager.MenuMapping.IsSwitchInputActive(InputActions.Menu_Close) == true))
                        {
                            // The Marketplace is opened for the pad that produced the input, not
                            // for whichever gamer enabled m_CanShowMarketPlace at load.
                            PlayerIndex playerIndex = InputManager.MenuMapping.LastPlayerIndexInput;
                            bool canAccess = false;
                            // canAccess is set in both branches when the pressing pad matches a
                            // signed-in gamer. The sound after the loop therefore plays only when
                            // no signed-in gamer uses that pad.
                            if (Gamer.SignedInGamers.Count > 0)
                            {
                                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                                {
                                    SignedInGamer gamer = Gamer.SignedInGamers[i];
                                    if (gamer.PlayerIndex == playerIndex)
                                    {
                                        if (gamer.Privileges.AllowPurchaseContent == true)
                                        {
                                            Guide.ShowMarketplace(playerIndex);
                                            canAccess = true;
                                        }
                                        else
                                        {
                                            canAccess = true;
                                            GameContext.Audio.PlaySound("ItemNotAvailable");
                                        }
                                    }
                                }
                            }

                            if (canAccess == false)
                            {
                                GameContext.Audio.PlaySound("ItemNotAvailable");
                            }
                        }
                        else if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction) == true)
                        {
                            // Reached only when the purchase branch was not taken. The game exits
                            // later, in OnFadeDownAnimationDone.
                            StartFadeDown();
                        }
                    }
                    else
                    {
                        if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction) == true ||
                            InputManager.MenuMapping.IsSwitchInputActive(InputActions.Menu_Close) == true ||
                            InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction) == true)
                        {
                            // A false result from going back leads to exiting the game instead.
                            if (GameContext.GameScreenManager.GoBackToPreviousScreen() == false)
                            {
                                PelrabexGame.ExitGame();
                            }
                        }                        
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown during input handling are logged, and the frame continues
                    // so the sprites and labels below still update.
                    Logs.GameView.Exception(ex, "Error while updating trial screen.");
                }
            }

            m_Background.UpdateSprite(gameTime);
            m_ExitLabel.Update(gameTime);
            if (m_BuyLabel != null)
            {
                m_BuyLabel.Update(gameTime);
            }

            // The base screen's m_BlackSprite is advanced only while a fade runs, although OnDraw
            // draws it on every frame.
            if (IsFading == true)
            {
                m_BlackSprite.UpdateSprite(gameTime);
            }
        }

        protected override void OnFadeDownAnimationDone(object sender, EventArgs e)
        {
            // The base handling runs first, then the game exits. This completes the trial-mode
            // secondary-action path.
            base.OnFadeDownAnimationDone(sender, e);
            PelrabexGame.ExitGame();
        }

        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Blue);
        }

        public override void OnDraw()
        {
            base.OnDraw();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));
            m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);
            m_ExitLabel.DrawDuringSpriteBatch(spriteBatch);
            if (m_BuyLabel != null)
            {
                m_BuyLabel.DrawDuringSpriteBatch(spriteBatch);
            }
            // Drawn last in the batch, so it sits above the background and the labels.
            m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);
            spriteBatch.End();
        }

        #endregion
    }
}
