/*
 * Drives the running game's screens through RunningGame: menu actions go in as one-frame presses,
 * and the tests wait on screen names to check pausing, options, saved settings, high scores and
 * the idle credits. Playing gathers the helpers. Press waits for screens to settle, AsksToExit
 * watches Game.Exiting and cancels it, UseFreshStorage points saves at a new folder, and Field
 * reads private fields by reflection. xUnit builds the test class anew for each test, so every
 * test starts from the title through RunningGame.FromTitle. Tests that change settings put the old
 * values back, as the one game is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PelrabexXna;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    /// <summary>
    /// The player's keys for the tests that drive the running game's screens: a press of an action
    /// of the menu mapping lasts one frame, as a key's does. Also the game's storage, pointed at a
    /// fresh folder, and its exit, observed through Game.Exiting and then called off.
    /// </summary>
    static class Playing
    {
        /// <summary>
        /// With the 0.3 s that PressedInput.Press runs after the press is taken, each press costs
        /// over a second of game time.
        /// </summary>
        public static void Press(InputActions action)
        {
            RunningGame.RunFor(0.8); // menus slide in and screens fade before they take keys
            PressedInput.Press(InputManager.MenuMapping, action);
        }

        public static void UseFreshStorage()
        {
            // A new Guid each call gives an empty folder, so no earlier save can be read back.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "pelrabex-screens-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>True when the player's doing led the game to ask to exit (the exit is then called off).</summary>
        public static bool AsksToExit(Action doing, double seconds = 10)
        {
            bool asked = false;
            // Runs on the game's thread; cancelling keeps the shared game running for the tests
            // that follow.
            EventHandler<ExitingEventArgs> onExiting = (s, e) => { asked = true; e.Cancel = true; };
            RunningGame.Do(g => g.Exiting += onExiting);
            doing();
            // A timeout only means no exit was asked for; it is swallowed so the handler is always
            // removed and false returned.
            try { RunningGame.RunUntil(() => asked, seconds); }
            catch (TimeoutException) { }
            RunningGame.Do(g => g.Exiting -= onExiting);
            return asked;
        }

        public static void AwaitScreen(string name, double seconds = 30)
        {
            // The condition is checked on the game's thread, once a frame, through RunUntil.
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == name, seconds);
        }

        public static void ShowScreen(string name)
        {
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ShowScreen", name));
            AwaitScreen(name);
        }

        /// <summary>
        /// Walks up the base types, since GetField with NonPublic finds no private field declared
        /// on a base class; if no type declares the name, type becomes null and the loop throws.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }

    /// <summary>
    /// Joins the collection defined with parallelization off, so no two tests drive the one game at
    /// once.
    /// </summary>
    [Collection("RunningGame")]
    public class MenuScreenTests
    {
        public MenuScreenTests()
        {
            RunningGame.FromTitle();
        }

        static T Current<T>() where T : class
        {
            // Read on the game's thread; gives null when the current screen is not a T.
            return RunningGame.On(g => GameContext.GameScreenManager.CurrentScreen as T);
        }

        [Fact]
        public void PauseOpensThePausedMenuResumeCountsDownAndQuitAsksThenReturnsToTheTitle()
        {
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("StartSinglePlayerGame", "Easy"));
            Playing.AwaitScreen("SinglePlayerGameScreen");
            var game = Current<SinglePlayerGameScreen>();
            // Waits out the start countdown, until play is live.
            RunningGame.RunUntil(() => game.GameEngine.CurrentGameState == GameState.InGame);

            Playing.Press(InputActions.ShowOptions);
            Playing.AwaitScreen("PausedScreen");
            Assert.Equal(GameState.Paused, game.GameEngine.CurrentGameState);
            Playing.Press(InputActions.PrimaryAction); // Resume
            Playing.AwaitScreen("SinglePlayerGameScreen");
            // Resuming runs the countdown again before play goes on, hence the wait for InGame
            // below.
            Assert.True(Playing.Field<CountdownControl>(game, "m_CountdownControl").IsActive);
            RunningGame.RunUntil(() => game.GameEngine.CurrentGameState == GameState.InGame);

            Playing.Press(InputActions.ShowOptions);
            Playing.AwaitScreen("PausedScreen");
            Playing.Press(InputActions.MoveSelectorDown);
            Playing.Press(InputActions.PrimaryAction); // Quit Game
            // The first press on Quit only asks for confirmation, so the paused screen stays.
            Assert.Equal("PausedScreen", RunningGame.CurrentScreen);
            Playing.Press(InputActions.PrimaryAction); // Yes
            Playing.AwaitScreen("TitleScreen");
        }

        [Fact]
        public void OptionsChangesShowAtOnceOnTheScreenAndInTheSettings()
        {
            Playing.ShowScreen("OptionsScreen");
            var dialog = Playing.Field<DialogControl>(Current<OptionsScreen>(), "m_DialogControl");
            // Read on the game's thread, as the effect belongs to its graphics device.
            Effect screenEffect = RunningGame.On(g => Playing.Field<Effect>(GameContext.GameScreenManager, "brightnessControlEffect"));
            float brightness = Settings.Root.Brightness, contrast = Settings.Root.Contrast, music = Settings.Root.MusicVolume;

            // As the asserts below show, items 1 to 3 are music, brightness and contrast; left
            // lowers a value and right raises it.
            RunningGame.Do(g => dialog.SelectedIndex = 1);
            Playing.Press(InputActions.MoveSelectorLeft);
            RunningGame.Do(g => dialog.SelectedIndex = 2);
            Playing.Press(InputActions.MoveSelectorRight);
            RunningGame.Do(g => dialog.SelectedIndex = 3);
            Playing.Press(InputActions.MoveSelectorLeft);
            // Lets the last change reach the settings and the effect.
            RunningGame.RunFor(0.2);

            // Steps per press: music 0.25, brightness 0.025, contrast 0.1, compared to three
            // decimals.
            Assert.Equal(music - .25f, Settings.Root.MusicVolume, 3);
            Assert.Equal(brightness + .025f, Settings.Root.Brightness, 3);
            Assert.Equal(contrast - .1f, Settings.Root.Contrast, 3);
            // The screen effect must carry the new values already, not only the settings.
            Assert.Equal(Settings.Root.Brightness, RunningGame.On(g => screenEffect.Parameters["Brightness"].GetValueSingle()), 3);
            Assert.Equal(Settings.Root.Contrast, RunningGame.On(g => screenEffect.Parameters["Contrast"].GetValueSingle()), 3);

            Playing.Press(InputActions.SecondaryAction); // Back
            Playing.AwaitScreen("TitleScreen");
            // Puts back the values read at the start, since later tests share this game.
            RunningGame.Do(g => { PelrabexGame.SetBrightness(brightness); PelrabexGame.SetContrast(contrast); PelrabexGame.Audio.SetMusicVolume(music); });
        }

        [Fact]
        public void SettingsSavedOnTheWayOutComeBackAtTheNextStart()
        {
            Playing.UseFreshStorage();
            float[] before = { Settings.Root.Brightness, Settings.Root.Contrast, Settings.Root.SoundVolume, Settings.Root.MusicVolume };
            RunningGame.Do(g =>
            {
                PelrabexGame.SetBrightness(-.1f);
                PelrabexGame.SetContrast(1.3f);
                PelrabexGame.Audio.SetSoundVolume(.25f);
                PelrabexGame.Audio.SetMusicVolume(1.5f); // the options' loudest
            });

            // ExitGame leads the game to raise Exiting, which is cancelled; the settings must be
            // saved on this way out.
            Assert.True(Playing.AsksToExit(() => RunningGame.Do(g => PelrabexGame.ExitGame())));

            // A new Settings read from storage, not the running one, so the values must come from
            // the saved file.
            var next = new Settings();
            next.LoadSettings();
            Assert.Equal(new[] { -.1f, 1.3f, .25f, 1.5f }, new[] { next.Brightness, next.Contrast, next.SoundVolume, next.MusicVolume });
            RunningGame.Do(g =>
            {
                PelrabexGame.SetBrightness(before[0]);
                PelrabexGame.SetContrast(before[1]);
                PelrabexGame.Audio.SetSoundVolume(before[2]);
                PelrabexGame.Audio.SetMusicVolume(before[3]);
            });
        }

        [Fact]
        public void SettingsAreSavedOverASettingsFileThatWouldNotLoad()
        {
            // A lone "<Settings>" is truncated XML; loading must get past it, and saving must
            // write a whole file over it.
            using (var broken = new StreamWriter(GameContext.Storage.GetStorageFileStream("my_settings.xml", FileMode.Create, FileAccess.Write)))
                broken.Write("<Settings>");
            RunningGame.Do(g => { Settings.Root.LoadSettings(); Settings.Root.SaveSettings(GameContext.Storage); });
            using (var saved = new StreamReader(GameContext.Storage.GetStorageFileStream("my_settings.xml", FileMode.Open, FileAccess.Read)))
                Assert.Contains("<Brightness", saved.ReadToEnd());
        }

        [Fact]
        public void ANewHighScoreIsNamedOnTheTopScoresAndSavedForTheNextStart()
        {
            Playing.UseFreshStorage();
            // One more than the current best, so the new entry ranks first.
            int best = TopScoreManager.Root.Scores.First().PlayerScore + 1;
            RunningGame.Do(g =>
            {
                // as a ranked single-player game ends
                ScoreInfo score = TopScoreManager.Root.AddScore("__________", best);
                GameContext.GameScreenManager.SetCurrentScreen(new NewHighscoreEventArgs("TopScoresScreen", score));
            });
            Playing.AwaitScreen("TopScoresScreen");

            Playing.Press(InputActions.MoveSelectorUp);
            Playing.Press(InputActions.MoveSelectorUp);
            Playing.Press(InputActions.MoveSelectorUp); // "_" to "C"
            // Confirms the name; the game returns to the title, and the score must be saved by
            // then.
            Playing.Press(InputActions.PrimaryAction);
            Playing.AwaitScreen("TitleScreen");

            // A new manager loading from storage, so the name and score must come from the saved
            // file; Trim drops the padding of the name.
            var next = new TopScoreManager();
            next.LoadScores(GameContext.Storage);
            Assert.Equal("C", next.Scores.First().PlayerName.Trim());
            Assert.Equal(best, next.Scores.First().PlayerScore);
        }

        [Fact]
        public void TheTopScoresLeftIdleShowTheCreditsWhichAMenuKeyLeaves()
        {
            Playing.ShowScreen("TopScoresScreen");
            // Left without input, the top scores move on to the credits within 45 s.
            Playing.AwaitScreen("CreditsScreen", 45);
            Playing.Press(InputActions.SecondaryAction);
            Playing.AwaitScreen("TitleScreen");
        }
    }
}
