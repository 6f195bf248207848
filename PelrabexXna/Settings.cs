/*
 * Holds the user's brightness, contrast, sound volume and music volume in a lazily created shared
 * instance, and clamps each value in its property setter. LoadSettings reads the values from an
 * XML file in game storage, ApplyCurrentSettings pushes them to the game, and SaveSettings writes
 * them back. SaveSettings does nothing until a load without exceptions or an apply has set the
 * loaded flag. The same namespace block also holds string constants for particle effects and an
 * enum of action kinds.
 */
namespace PelrabexXna
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using SelbeVan.Common;
    using System.Globalization;
    using SelbeVan.Xna;

    public class Settings
    {
        #region singleton

        /// <summary>
        /// Created on the first read of Root and then returned by every later read.
        /// </summary>
        static Settings s_Root;

        public static Settings Root
        {
            get
            {
                if (s_Root == null)
                {
                    s_Root = new Settings();
                }
                return s_Root;
            }
        }

        #endregion

        /// <summary>
        /// Gates SaveSettings. It is set by a load that throws nothing, or by ApplyCurrentSettings,
        /// so a save made before either of these writes nothing.
        /// </summary>
        bool m_SettingsLoaded;

        // storage objects
        IStorage m_Storage;

        // setting values
        float m_SoundVolume;
        float m_MusicVolume;
        float m_Brightness;
        float m_Contrast;

        /// <summary>
        /// Defaults pass through the clamping setters, and each one already lies inside its allowed
        /// range.
        /// </summary>
        public Settings()
        {
            // populate default values.
            this.SoundVolume = 1.0f;
            this.MusicVolume = .75f;
            this.Brightness = 0.0f;
            this.Contrast = 1.0f;
        }

        public void LoadSettings()
        {
            try
            {
                // If the storage returns null, parsing is skipped but the flag below is still set,
                // so the defaults stay in place and can be saved later.
                var ms = GameContext.Storage.GetStorageFileStream("my_settings.xml", FileMode.Open, FileAccess.Read);
                if (ms != null)
                {
                    using (var sr = new StreamReader(ms))
                    {
                        var settingsDoc = XDocument.Load(sr);
                        LoadSettings(settingsDoc);
                    }
                }

                // Reached only when opening and parsing did not throw. Any exception leaves the
                // flag false, so saving stays off until ApplyCurrentSettings runs.
                this.m_SettingsLoaded = true;
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so the caller cannot tell that the load
                // failed.
                Logs.GameView.Exception(exc); /* oh well, something went wrong. use our defaults. */
            }
        }

        /// <summary>
        /// This function will load in an xml doc and use that data to populate the settings.
        /// </summary>
        /// <param name="settingsDoc">An XDocument containing the saved settings.</param>
        public void LoadSettings(XDocument settingsDoc)
        {
            // get the settings element out of it.
            var element = settingsDoc.Descendants("Settings").Single();

            // Single throws when a tag is missing or repeated. Because the values are assigned one
            // at a time, a failure partway through leaves the earlier values updated and the later
            // ones unchanged. Each value goes through its clamping setter, so a stored Brightness
            // of 0.9 becomes 0.3.
            this.Brightness = element.Descendants("Brightness").Single().GetFloatAttribute("value");
            this.Contrast = element.Descendants("Contrast").Single().GetFloatAttribute("value");
            this.SoundVolume = element.Descendants("SoundVolume").Single().GetFloatAttribute("value");
            this.MusicVolume = element.Descendants("MusicVolume").Single().GetFloatAttribute("value");
        }

        /// <summary>
        /// This function will broadcast the current user settings out to the game.
        /// </summary>
        public void ApplyCurrentSettings()
        {
            // use the props we just loaded up to broadcast changes out to all related controls.
            PelrabexGame.SetBrightness(this.Brightness);
            PelrabexGame.SetContrast(this.Contrast);
            PelrabexGame.Audio.SetMusicVolume(this.MusicVolume);
            PelrabexGame.Audio.SetSoundVolume(this.SoundVolume);

            // Setting this lets SaveSettings write even after a failed file load.
            this.m_SettingsLoaded = true;
        }

        /// <summary> 
        /// This function saves the current settings.
        /// </summary>
        public void SaveSettings(IStorage storage)
        {
            try
            {
                // Without a prior load or apply, nothing is written, so the constructor defaults
                // are never persisted this way.
                if (this.m_SettingsLoaded == true)
                {
                    var element = new XElement("Settings");
                    // InvariantCulture always writes the decimal separator as a point, so 0.75 is
                    // stored as "0.75" even on locales that use a comma.
                    element.Add(new XElement("Brightness", new XAttribute("value", this.Brightness.ToString(CultureInfo.InvariantCulture))));
                    element.Add(new XElement("Contrast", new XAttribute("value", this.Contrast.ToString(CultureInfo.InvariantCulture))));
                    element.Add(new XElement("SoundVolume", new XAttribute("value", this.SoundVolume.ToString(CultureInfo.InvariantCulture))));
                    element.Add(new XElement("MusicVolume", new XAttribute("value", this.MusicVolume.ToString(CultureInfo.InvariantCulture))));

                    var save = new XDocument(element);
                    // FileMode.Create replaces any existing settings file.
                    using (var sw = new StreamWriter(storage.GetStorageFileStream("my_settings.xml", FileMode.Create, FileAccess.Write)))
                    {
                        save.Save(sw, SaveOptions.None);
                        sw.Flush();
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures are only logged, and the caller gets no sign that nothing was saved.
                Logs.GameView.Exception(exc); /* oh well, something went wrong. */
            }
        }

        #region properties

        public float SoundVolume
        {
            get { return this.m_SoundVolume; }
            // Clamps to the range 0 to 1.5, so a value of 2.0 is stored as 1.5 and -1 is stored as
            // 0.
            set { if (value < 0.0f) { this.m_SoundVolume = 0.0f; return; } if (value > 1.5f) { this.m_SoundVolume = 1.5f; return; } this.m_SoundVolume = value; }
        }

        public float MusicVolume
        {
            get { return this.m_MusicVolume; }
            // Uses the same 0 to 1.5 clamp as SoundVolume. The default is 0.75.
            set { if (value < 0.0f) { this.m_MusicVolume = 0.0f; return; } if (value > 1.5f) { this.m_MusicVolume = 1.5f; return; } this.m_MusicVolume = value; }
        }

        public float Brightness
        {
            get { return this.m_Brightness; }
            // Clamps to the range -0.3 to 0.3 around the default of 0, so -0.5 is stored as -0.3.
            set { if (value < -0.3f) { this.m_Brightness = -0.3f; return; } if (value > 0.3f) { this.m_Brightness = 0.3f; return; } this.m_Brightness = value; }
        }

        public float Contrast
        {
            get { return this.m_Contrast; }
            // Clamps to the range 0.5 to 1.5. The default is 1.0.
            set { if (value < 0.5f) { this.m_Contrast = 0.5f; return; } if (value > 1.5f) { this.m_Contrast = 1.5f; return; } this.m_Contrast = value; }
        }

        #endregion
    }

    /// <summary>
    /// Particle-effect name constants, where each value equals its own identifier.
    /// </summary>
    public class ParticleSystemsResources
    {   // particle systems
        public const string snow_effect1 = "snow_effect1";
        public const string snow_effect2 = "snow_effect2";
        public const string leaf_effect1 = "leaf_effect1";
        public const string pollen_effect1 = "pollen_effect1";
        public const string rain_effect1 = "rain_effect1";
        public const string empty_effect = "empty_effect";
        public const string BombExplosion = "BombExplosion";
        public const string AirstrikeExplosion = "AirstrikeExplosion";
        public const string butterfly_effect = "butterfly_effect";
        public const string PieceExplosion = "PieceExplosion";
        public const string lightningBall_effect = "lightningBall_effect";
    }

    /// <summary>
    /// Members have no explicit values, so they number from 0 in declaration order. Inserting a
    /// member shifts the number of every member after it.
    /// </summary>
    public enum ActionType
    {
        TimeElapseDelay,
        EndScript,
        ShowInfoDialog,
        MoveSelector,
        PrimaryAction,
        SecondaryAction,
        UseBomb,
        UseAirstrike,
        UseTimeStop,
        ToggleDelaySolving,
    }
}
