/*
 * Shows the saved top scores and, when opened for a new high score, lets the player type a name
 * for it. OnActivated picks the mode: NewHighscoreEventArgs turns text input on and keeps the
 * score so OnUpdate can copy the typed name into it each frame, while any other activation leaves
 * input off. In view mode, confirm, back or start, or 30 seconds on the screen, start a fade down;
 * in entry mode, confirm saves through TopScoreManager.Root and fades only when the name is not
 * empty. When the fade ends, OnFadeDownAnimationDone goes to the credits screen after a timeout
 * and to the title screen otherwise.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
#endregion

namespace PelrabexXna
{
    /// <summary>
    /// A screen containing the list of high scores.
    /// </summary>
    public class TopScoresScreen : GameScreenBase
    {
        private SpriteBatch spriteBatch;
        private SpriteFont spriteFont;

        TextInputControl m_NameEnterControl;

        /// <summary>
        /// Only counts while input is off, since OnUpdate adds time only in view mode.
        /// </summary>
        readonly TimeSpan TimeTilSwitchScreens = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Reset only in OnActivated, so pressing buttons does not restart the limit.
        /// </summary>
        TimeSpan m_InactiveTime;
        ISprite m_Background;
        /// <summary>
        /// Set when the time limit ran out, so the finished fade goes to the credits screen rather
        /// than the title screen.
        /// </summary>
        bool m_InactiveChangeScreen;

        /// <summary>
        /// Non-null only from a new-high-score activation until text entry finishes.
        /// </summary>
        ScoreInfo m_CurrentScoreInfo;

        /// <summary>
        /// BigFont, used for the hint labels; spriteFont (MenuFont) draws the score rows and the
        /// text input.
        /// </summary>
        SpriteFont m_Font;

        /// <summary>
        /// Order matters: index 0 is the back-to-menu hint drawn in view mode, and indices 1 onward
        /// are the entry hints drawn while typing.
        /// </summary>
        List<FormattedLabel> m_Labels;

        /// <summary>
        /// Name of this screen
        /// </summary>
        public override string ScreenName
        {
            get { return "TopScoresScreen"; }
        }

        public TopScoresScreen()
            : base()
        {
        }

        /// <summary>
        /// Called when graphics resources need to be loaded.
        /// </summary>
        protected override void OnLoad()
        {
            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            spriteFont = m_ContentManager.Load<SpriteFont>("MenuFont");
            m_Font = m_ContentManager.Load<SpriteFont>("BigFont");

            m_Labels = new List<FormattedLabel>();

            Vector2 scale = new Vector2(.55f);

            // Centred on x = 980.
            FormattedLabel lbl = AddLabel( "<A> or <Start> Back to Main Menu", scale);
            Vector2 pos = new Vector2(980 - lbl.Width / 2, 830);
            lbl.Position = pos;

            FormattedLabel lbl2 = AddLabel("<Start> Done", scale);
            // Right edge of this label sits at x = 980.
            Vector2 pos2 = new Vector2(980 - lbl2.Width, 830);
            lbl2.Position = pos2;

            
            FormattedLabel lbl3 = AddLabel("<Stick> Select letter", scale);
            FormattedLabel lbl4 = AddLabel("<Y> Space", scale);
 
            // Using the wider line left-aligns both so the wider ends 65 units before the Done
            // label; with widths 200 and 150 both start at 980 - Done width - 265.
            float difference = Math.Max(lbl3.Width, lbl4.Width);

            lbl3.Position = new Vector2(pos2.X - difference - 65, 800);
            lbl4.Position = new Vector2(pos2.X - difference - 65, 850);


            FormattedLabel lbl5 = AddLabel("<A> Select letter", scale);
            // Starts 80 units past the Done label's right edge, at x = 980 + 80 = 1060.
            lbl5.Position = new Vector2(pos2.X + lbl2.Width + 80, 800);

            lbl5 = AddLabel("<B> Backspace", scale);
            lbl5.Position = new Vector2(pos2.X + lbl2.Width + 80, 850);

            m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(Resources.HighScoresBackground));
            m_Background.LoadContent(m_ContentManager);
            m_Background.Position = new Vector2(1920 - m_Background.ScaledWidth / 2, 1080 - m_Background.ScaledHeight / 2);

            m_NameEnterControl = new TextInputControl();
            m_NameEnterControl.Font = spriteFont;
            m_NameEnterControl.IsEnabled = true;
            m_NameEnterControl.Position = new Vector2(850, 770);
            // OnDoneEnteringText ends entry mode when the control reports it is done.
            m_NameEnterControl.DoneEnteringText += OnDoneEnteringText;
            base.OnLoad();
        }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            if (args is NewHighscoreEventArgs)
            {
                NewHighscoreEventArgs highscoreArgs = (NewHighscoreEventArgs)args;
                m_CurrentScoreInfo = highscoreArgs.ScoreInfo;

                m_NameEnterControl.Text = m_CurrentScoreInfo.PlayerName;
                m_NameEnterControl.IsEnabled = true;
            }
            else
            {
                // Any exception while reading the signed-in gamers is swallowed, and the input
                // keeps its previous text.
                try
                {
                    if (Gamer.SignedInGamers.Count > 0)
                    {
                        string name = Gamer.SignedInGamers[InputManager.PlayerOne].Gamertag;
                        m_NameEnterControl.Text = name;
                    }
                }
                catch
                {
                }
                // View mode: only the list and the back hint are shown.
                m_NameEnterControl.IsEnabled = false;
            }

            // Clearing both stops a timeout from an earlier visit carrying over.
            m_InactiveChangeScreen = false;
            m_InactiveTime = TimeSpan.Zero;

            PelrabexGame.Audio.PlayMenuMusic();
            StartFadeUp();
        }

        /// <summary>
        /// Get the high score entered.
        /// </summary>
        private void OnDoneEnteringText(object sender, EventArgs e)
        {
            // Switches to view mode, where the time limit and back or start input apply.
            m_NameEnterControl.IsEnabled = false;
            m_CurrentScoreInfo = null;
        }

        /// <summary>
        /// Allows the screen to run logic.
        /// </summary>
        public override void OnUpdate(GameTime gameTime)
        {
            if (!IsFading)
            {
                // Until player index 0 is tied to a controller, input from every controller is
                // checked.
                if (!InputManager.IsPlayerExplicitlyMapped(0))
                {
                    InputManager.CheckAllControllersForInput();
                }

                if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction))
                {
                    if (m_NameEnterControl.IsEnabled)
                    {
                        // An empty name blocks confirming, so a new score cannot be saved without
                        // one.
                        if (!string.IsNullOrEmpty(m_NameEnterControl.Text))
                        {
                            TopScoreManager.Root.SaveScores(GameContext.Storage);
                            StartFadeDown();
                        }
                    }
                    else
                    {
                        StartFadeDown();
                    }
                }

                if (!m_NameEnterControl.IsEnabled)
                {
                    // Elapsed time builds toward the 30-second limit.
                    m_InactiveTime += gameTime.ElapsedGameTime;

                    bool backInput;
                    bool startInput;
                    InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction, out backInput);
                    InputManager.MenuMapping.IsSwitchInputActive(InputActions.ShowOptions, out startInput);
                    if (backInput||startInput)
                    {
                        StartFadeDown();
                    }

                    if (m_InactiveTime > TimeTilSwitchScreens)
                    {
                        m_InactiveChangeScreen = true;
                        StartFadeDown();
                    }
                }

                m_Background.UpdateSprite(gameTime);
                if (m_NameEnterControl.IsEnabled)
                {
                    m_NameEnterControl.Update(gameTime);

                    if (m_CurrentScoreInfo != null)
                    {
                        // Underscores in the input become spaces in the stored name, so AB_C is
                        // saved as AB C.
                        m_CurrentScoreInfo.PlayerName = m_NameEnterControl.Text.Replace('_', ' ');
                    }
                }

                for (int i = 0; i < m_Labels.Count; i++)
                {
                    m_Labels[i].Update(gameTime);
                }
            }

            // During a fade only the black overlay advances; the background, input and labels
            // pause.
            if (IsFading)
            {
                m_BlackSprite.UpdateSprite(gameTime);
            }
        }

        /// <summary>
        /// Called when the fade down animation is done and we need to move to the credits or title screen
        /// </summary>
        protected override void OnFadeDownAnimationDone(object sender, EventArgs e)
        {
            // The base handler runs before the switch so its own work is done first.
            base.OnFadeDownAnimationDone(sender, e);

            if (m_InactiveChangeScreen)
            {
                SwitchToScreen("CreditsScreen");
            }
            else
            {
                SwitchToScreen("TitleScreen");
            }
        }

        /// <summary>
        /// Clears the screen.
        /// </summary>
        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Blue);
        }

        /// <summary>
        /// Allows the screen to draw itself.
        /// </summary>
        public override void OnDraw()
        {
            base.OnDraw();

            IEnumerable<ScoreInfo> topScores = TopScoreManager.Root.TopScores;

            Vector2 location = new Vector2(550, 330);

            // Drawing is scaled by m_ScaleFactor, so every position in this method is in the
            // unscaled layout.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale( m_ScaleFactor));

            m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);


            for (int i = 0; i < topScores.Count(); i++)
            {
                // The step comes before drawing, so the first row is at y = 370 and each next row
                // 40 lower.
                location.Y += 40;
                ScoreInfo score = topScores.ElementAt(i);

                string scoreStr = String.Format("{0:n}", score.PlayerScore);
                // The n format adds group separators and two decimals under the current culture;
                // cutting the last three characters drops the separator and decimals, so 12345
                // becomes 12,345.00 and then 12,345.
                scoreStr = scoreStr.Substring(0, scoreStr.Length - 3);

                spriteBatch.DrawString(spriteFont, score.PlayerName, location, Color.Yellow);

                float measureWidth = spriteFont.MeasureString(scoreStr).X;
                // Right-aligns the score so its right edge lands at location.X + 730 = 1280.
                spriteBatch.DrawString(spriteFont, scoreStr, location + new Vector2(730 - measureWidth, 0), Color.Yellow);
            }

            if (m_NameEnterControl.IsEnabled)
            {
                m_NameEnterControl.DrawDuringSpriteBatch(spriteBatch);

                // Starts at 1 to skip the back-to-menu hint at index 0.
                for (int i = 1; i < m_Labels.Count; i++)
                {
                    m_Labels[i].DrawDuringSpriteBatch(spriteBatch);
                }
            }
            else
            {
                m_Labels[0].DrawDuringSpriteBatch(spriteBatch);
            }

            spriteBatch.End(); 

            // A second batch after the first has ended draws the black overlay over everything.
            if (IsFading)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

                m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);

                spriteBatch.End();
            }
        }

        public bool IsEnteringHighScore
        {
            get;
            private set;
        }

        /// <summary>
        /// The position set here is a placeholder that OnLoad overwrites for every label; OnDraw
        /// relies on the list index.
        /// </summary>
        private FormattedLabel AddLabel(string text, Vector2 scale)
        {
            FormattedLabel lbl = Helpers.AddLabel(text, scale, m_Font, m_ContentManager);
            lbl.Position = new Vector2(100, m_Labels.Count * 120);
            m_Labels.Add(lbl);
            return lbl;
        }
    }
}
