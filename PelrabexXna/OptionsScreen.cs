/*
 * Builds and runs an options dialog with four sliders and a Back item, drawn over the title
 * screen's shared background. OnLoad creates the items, seeds each slider from Settings.Root and
 * wires a ValueChanged handler that applies the new value at once through PelrabexGame. Each
 * frame, OnUpdate passes input to the dialog, and ItemSelected goes back to the previous screen
 * when the selected item is Back. TitleScreen must load first, because
 * TitleScreen.SharedBackground is assigned only in TitleScreen.OnLoad.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    public class OptionsScreen : GameScreenBase
    {
        DialogControl m_DialogControl;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        public override string ScreenName
        {
            get { return "OptionsScreen"; }
        }

        protected override void OnLoad()
        {
            this.spriteBatch = new SpriteBatch(m_GraphicsDevice);
            this.spriteFont = m_ContentManager.Load<SpriteFont>("BigFont");
            m_DialogControl = new DialogControl();
            // Placement and spacing are in layout coordinates; OnDraw scales everything by
            // m_ScaleFactor.
            m_DialogControl.Position = new Vector2(472, 100);
            m_DialogControl.Padding = new Vector2(84, 60);
            m_DialogControl.ItemPadding = new Vector2(0, 50);

            var soundVolumeItem = new ScrollBarMenuItem();
            soundVolumeItem.Font = spriteFont;
            soundVolumeItem.Text = "Sound Volume";
            soundVolumeItem.Tag = "Sound Volume";
            soundVolumeItem.ScrollBar.MinValue = 0;
            // Volume runs from 0 to 1.5 in 0.25 steps, which gives seven values: 0, 0.25, and so
            // on up to 1.5.
            soundVolumeItem.ScrollBar.MaxValue = 1.5f;
            soundVolumeItem.ScrollBar.CurrentValue = Settings.Root.SoundVolume;
            soundVolumeItem.ScrollBar.ValueStep = .25f;
            soundVolumeItem.ValueChanged += OnSoundVolumeChanged;
            
            m_DialogControl.AddUIItem(soundVolumeItem);

            var musicVolumeItem = new ScrollBarMenuItem();
            musicVolumeItem.Font = spriteFont;
            musicVolumeItem.Text = "Music Volume";
            musicVolumeItem.Tag = "Music Volume";
            musicVolumeItem.ScrollBar.MinValue = 0;
            musicVolumeItem.ScrollBar.MaxValue = 1.5f;
            musicVolumeItem.ScrollBar.CurrentValue = Settings.Root.MusicVolume;
            musicVolumeItem.ScrollBar.ValueStep = .25f;
            musicVolumeItem.ValueChanged += OnMusicVolumeChanged;

            m_DialogControl.AddUIItem(musicVolumeItem);

            var brightnessScrollBarItem = new ScrollBarMenuItem();
            brightnessScrollBarItem.Font = spriteFont;
            brightnessScrollBarItem.Text = "Brightness";
            brightnessScrollBarItem.Tag = "Brightness";
            brightnessScrollBarItem.ScrollBar.MinValue = -.3f;
            brightnessScrollBarItem.ScrollBar.MaxValue = .3f;
            brightnessScrollBarItem.ScrollBar.CurrentValue = Settings.Root.Brightness;
            // Brightness is an offset around zero: -0.3 to 0.3 in 0.025 steps gives 25 values.
            brightnessScrollBarItem.ScrollBar.ValueStep = .025f;
            brightnessScrollBarItem.ValueChanged += OnBrightnessValueChanged;
            m_DialogControl.AddUIItem(brightnessScrollBarItem);

            var contrastScrollBarItem = new ScrollBarMenuItem();
            contrastScrollBarItem.Font = spriteFont;
            contrastScrollBarItem.Text = "Contrast";
            contrastScrollBarItem.Tag = "Contrast";
            // Contrast runs from 0.5 to 1.5 in 0.1 steps, which gives 11 values.
            contrastScrollBarItem.ScrollBar.MinValue = .5f;
            contrastScrollBarItem.ScrollBar.MaxValue = 1.5f;
            contrastScrollBarItem.ScrollBar.CurrentValue = Settings.Root.Contrast;
            contrastScrollBarItem.ScrollBar.ValueStep = .1f;
            contrastScrollBarItem.ValueChanged += OnContrastValueChanged;
            m_DialogControl.AddUIItem(contrastScrollBarItem);

            m_DialogControl.Font = spriteFont;
            
            var menuItem = new MenuItem();
            menuItem.Font = spriteFont;
            menuItem.Text = "Back";
            menuItem.Tag = "Back";
            m_DialogControl.AddUIItem(menuItem);
            // Index 4 is the Back item because it is the fifth item added, after the four sliders;
            // reordering or adding items means changing this number.
            m_DialogControl.BackActionIndex = 4;

            m_DialogControl.OnLoad(m_ContentManager);
            m_DialogControl.SelectedIndex = 0;
            m_DialogControl.ItemSelected += new EventHandler<EventArgs>(m_DialogControl_ItemSelected);
      
        }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            // Each activation requests menu music and reports the options presence before the base
            // class handles the switch.
            PelrabexGame.Audio.PlayMenuMusic();            
            PelrabexGame.Root.SetPresenceInfo(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.EditingOptions);
            base.OnActivated(args);
        }

        /// <summary>
        /// Each slider handler passes the new value straight to PelrabexGame, so the change takes
        /// effect while the dialog is still open.
        /// </summary>
        void OnSoundVolumeChanged(object sender, ScrollBarValueChangedEventArgs e)
        {
            PelrabexGame.Audio.SetSoundVolume(e.CurrentValue);
        }

        void OnMusicVolumeChanged(object sender, ScrollBarValueChangedEventArgs e)
        {
            PelrabexGame.Audio.SetMusicVolume(e.CurrentValue);
        }

        void OnBrightnessValueChanged(object sender, ScrollBarValueChangedEventArgs e)
        {
            PelrabexGame.SetBrightness(e.CurrentValue);
        }

        void OnContrastValueChanged(object sender, ScrollBarValueChangedEventArgs e)
        {
            PelrabexGame.SetContrast(e.CurrentValue);
        }

        void m_DialogControl_ItemSelected(object sender, EventArgs e)
        {
            // Reads the item at the current index rather than using the sender, so SelectedIndex
            // must still point at the chosen item when the event is raised.
            var selectedItem = m_DialogControl.MenuItems.ElementAt(m_DialogControl.SelectedIndex);
            var tagValue = selectedItem.Tag;


            // Tag is compared with Equals, so every item needs a non-null Tag; slider tags fall
            // through, and selecting a slider does nothing here.
            if (tagValue.Equals("Back"))
            {
                PelrabexGame.GoBack();                
            }
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (!InputManager.IsPlayerExplicitlyMapped(0))
            {
                //if not, our starting player hasn't been mapped to a control yet
                InputManager.CheckAllControllersForInput();
            }

            // Input goes to the dialog before its Update, and the shared background is animated
            // here because this screen draws it too.
            m_DialogControl.HandleDialogInput();
            m_DialogControl.Update(gameTime);
            TitleScreen.SharedBackground.UpdateSprite(gameTime);
            base.OnUpdate(gameTime);
        }

        public override void OnDraw()
        {
            base.OnDraw();
            // Deferred sorting draws in call order, so the background goes first with the dialog
            // on top; the matrix scales layout coordinates to the screen.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));
            TitleScreen.SharedBackground.DrawSpriteDuringSpriteBatch(spriteBatch);
            m_DialogControl.DrawDuringSpriteBatch(spriteBatch);
            spriteBatch.End();
        }     
    }
}
