/*
 * Tests framework pieces: score storage in a temporary data folder, input mappings read from XML,
 * resources and animations, menu configs, particle affectors and emitters, the menu stack, UI
 * controls, shared sprite textures and the screen manager. Classes in the RunningGame collection
 * are not run in parallel with one another. They use RunningGame.On to get a value from a lambda
 * given the game, and RunningGame.Do to run one. The other classes build their objects directly.
 * Several tests read private fields through Playing.Field to check results that have no public
 * accessor.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PelrabexXna;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using SelbeVan.Xna.Particles;
using Xunit;

namespace Pelrabex.Tests
{
    /// <summary>
    /// XDG_DATA_HOME is a process-wide environment variable, so these tests must not overlap with
    /// other tests in the collection.
    /// </summary>
    [Collection("RunningGame")] // the storage folder is set for the whole process
    public class StorageTests
    {
        // The storage device's folder is under the user's data folder: point it at a fresh one.
        static XnaStorage ReadyStorage()
        {
            // Each call uses a new folder named with a fresh GUID, so scores saved by an earlier
            // test never leak in.
            string home = Path.Combine(Path.GetTempPath(), "pelrabex-storage-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);

            var storage = new XnaStorage();
            // InitializeStorage returning true does not mean the storage is ready yet. Readiness
            // is polled up to 500 times at 20 ms, about ten seconds, before it is asserted.
            Assert.True(storage.InitializeStorage());
            for (int i = 0; i < 500 && !storage.IsStorageReady; i++)
                Thread.Sleep(20);
            Assert.True(storage.IsStorageReady);
            return storage;
        }

        [Fact]
        public void TopScoresAreRankedSavedAndLoadedThroughStorage()
        {
            XnaStorage storage = ReadyStorage();

            // nothing saved yet: the shipped default list is used
            var scores = new TopScoreManager();
            // With no file saved yet, the default list of ten scores is loaded.
            scores.LoadScores(storage);
            int[] defaults = scores.Scores.Select(s => s.PlayerScore).ToArray();
            Assert.Equal(10, defaults.Length);

            // A score one below the lowest gets rank -1, meaning it does not place.
            Assert.Equal(-1, scores.TopScoreRank(scores.GetLowestScore() - 1));
            // One point above the top default makes Best first.
            ScoreInfo best = scores.AddScore("Best", defaults[0] + 1);
            Assert.NotNull(best);
            // One point above the second default should place Third behind Best and the old top
            // score, as the assertion at 607 expects.
            ScoreInfo third = scores.AddScore("Third", defaults[1] + 1);
            // A score below the lowest is not added, and AddScore returns null.
            Assert.Null(scores.AddScore("Nobody", scores.GetLowestScore() - 1));
            scores.SaveScores(storage);

            var reloaded = new TopScoreManager();
            reloaded.LoadScores(storage);
            // Checks names for the first and third entries and the score for the second. The
            // second is the old top default, whose name the test does not know.
            Assert.Equal(new[] { "Best", defaults[0].ToString(), "Third" },
                reloaded.Scores.Take(3).Select((s, i) => i == 1 ? s.PlayerScore.ToString() : s.PlayerName));
            // The list stays at ten entries after two additions.
            Assert.Equal(10, reloaded.Scores.Count());

            // saving again over the loaded file works too
            reloaded.AddScore("Top", defaults[0] + 100);
            // Saves over the file that was just loaded from, which must succeed.
            reloaded.SaveScores(storage);
            var again = new TopScoreManager();
            again.LoadScores(storage);
            Assert.Equal("Top", again.Scores.First().PlayerName);
        }

        [Fact]
        public void ACorruptScoresFileIsLeftClosed()
        {
            XnaStorage storage = ReadyStorage();
            // Writes a truncated XML document under the file name the score manager reads.
            using (var writer = new StreamWriter(storage.GetStorageFileStream("my_topScores.xml", FileMode.Create, FileAccess.Write)))
                writer.Write("<Scores><Score");

            // Loading the corrupt file must not throw out of the test.
            new TopScoreManager().LoadScores(storage);

            // the file can be written again
            using (FileStream again = storage.GetStorageFileStream("my_topScores.xml", FileMode.Create, FileAccess.Write))
                Assert.NotNull(again);
        }
    }

    public class InputMappingTests
    {
        [Fact]
        public void KeysAndButtonsAreMappedToTheirActions()
        {
            var mapping = new InputMapping();
            // The lower-case 'primaryaction' still maps to PrimaryAction, so action names are
            // matched without regard to case here.
            mapping.LoadFromXml(XElement.Parse(
                @"<InputMapping resID='Test' playerIndex='One'>
                    <Key action='PrimaryAction' key='Enter'/>
                    <GamePadButton action='primaryaction' button='A'/>
                    <Key action='Menu_Close' key='Escape'/>
                    <GamePadThumbStick action='MoveSelectorX' stick='LeftThumbstickXAxis'/>
                  </InputMapping>"));

            // Mappings come back in document order: the Enter key first, then the A button.
            var primary = mapping.GetMappings(InputActions.PrimaryAction).ToList();
            Assert.Equal(Keys.Enter, ((KeyboardSwitchControlInput)primary[0]).Key);
            Assert.IsType<GamePadButtonSwitchControlInput>(primary[1]);
            Assert.Equal(Keys.Escape, ((KeyboardSwitchControlInput)mapping.GetMappings(InputActions.Menu_Close).Single()).Key);
            // A thumbstick axis becomes a range input, not a switch.
            Assert.IsType<GamePadThumbstickRangeControlInput>(mapping.GetMappings(InputActions.MoveSelectorX).Single());
        }

        [Fact]
        public void AnUnknownInputKindIsRefused()
        {
            var mapping = new InputMapping();
            // A Mouse element names no supported input kind, so loading throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => mapping.LoadFromXml(XElement.Parse(
                "<InputMapping resID='Test' playerIndex='One'><Mouse action='PrimaryAction'/></InputMapping>")));
        }
    }

    public class ResourceTests
    {
        [Fact]
        public void AnAnimationAndASpriteLoadThroughTheGameResources()
        {
            // A unique temporary file keeps these resource IDs apart from other runs.
            string file = Path.Combine(Path.GetTempPath(), "pelrabex-res-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                @"<Resources>
                    <Animation resID='TestFadeAnim' propertyType='Opacity' startVal='255' endVal='0' endTime='500'/>
                    <Sprite resID='TestSprite' texID='white' position='10, 20'>
                      <Animation propertyType='Scale' startVal='1' endVal='2, 3' playType='PingPong'/>
                    </Sprite>
                  </Resources>");
            GameContext.Resources.LoadResourcesFromFile(file);

            // The resource is looked up as "testfadeanim" although it is declared as
            // "TestFadeAnim", so the lookup ignores case.
            IAnimation fade = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("testfadeanim"));
            var opacity = Assert.IsType<ByteAnimation>(fade);
            // At 250 of 500 ms, halfway from 255 to 0, the value is about 127, inside the 120 to
            // 135 range checked.
            fade.UpdateValue(250);
            Assert.InRange(opacity.CurrentValue, 120, 135);

            var sprite = GameContext.Resources.GetResource<SpriteConfig>("TestSprite");
            Assert.Equal("white", sprite.TextureID);
            // The sprite's nested Animation element becomes a Vector2 animation, because its end
            // value has two components.
            var scale = Assert.IsType<Vector2Animation>(AnimationLoader.CreateIAnimation(sprite.AnimationConfigs.Single()));
            Assert.Equal(AnimPlayEnum.PingPong, scale.PlayType);
            // After 1000 ms the test expects exactly the end value (2, 3).
            scale.UpdateValue(1000);
            Assert.Equal(new Vector2(2, 3), scale.CurrentValue);
        }
    }

    public class UIConfigTests
    {
        [Fact]
        public void AScrollBarInAMenuLoadsAsAScrollBar()
        {
            // The menu config has two children: a scroll bar menu item, and a plain scroll bar
            // that must not be read as a menu item.
            var menu = (DialogControlConfig)UIControlLoader.LoadUIControlConfig(XElement.Parse(
                @"<Menu uid='TestMenu'>
                    <ScrollBarMenuItem uid='TestItem' text='Level' minValue='1' maxValue='3'/>
                    <ScrollBar uid='TestBar' minValue='1' maxValue='4' currentValue='2'/>
                  </Menu>"));

            Assert.IsType<ScrollBarMenuItemConfig>(menu.Children[0]);
            // The plain ScrollBar keeps its own type and its maxValue of 4.
            var bar = Assert.IsType<ScrollBarControlConfig>(menu.Children[1]);
            Assert.Equal(4, bar.MaxValue);
        }
    }

    public class ParticleTests
    {
        [Fact]
        public void ASinePathDampensEachParticleOverItsOwnLife()
        {
            // Period 1000 ms, amplitude 8, with dampening 2, applied to two particles that share
            // this one affector.
            var sine = new ParticleSinePathAffector { IsActive = true, PeriodMS = 1000, Amplitude = 8, Clamp = 100, Dampening = 2 };
            var particles = new[] { new Particle { Velocity = Vector2.UnitX }, new Particle { Velocity = Vector2.UnitX } };
            foreach (var p in particles)
            {
                sine.NewParticleToAffect(p);
                p.CurrentTimeAlive = TimeSpan.FromMilliseconds(250); // a quarter period: the sine's top
            }

            // Position.Y accumulates to 8 after the first pass and 12 after the second, so the
            // second pass adds 4. Both particles must match, so affecting one does not change the
            // other's dampening.
            foreach (float expected in new[] { 8f, 12f })
            {
                foreach (var p in particles)
                    sine.AffectParticle(p);
                Assert.All(particles, p => Assert.Equal(expected, p.Position.Y, 3));
            }
        }
    }

    [Collection("RunningGame")]
    public class MenuStackTests
    {
        [Fact]
        public void TheTopDialogIsUpdatedOnceAFrame()
        {
            // Starts from the title so the MainMenu resource and MenuFont are available.
            RunningGame.FromTitle();
            byte opacity = RunningGame.On(g =>
            {
                var stack = new MenuStack();
                var dialog = (DialogControl)UIControlLoader.LoadUIControl(
                    GameContext.Resources.GetResource<UIControlConfig>("MainMenu"), GameContext.Content.Load<SpriteFont>("MenuFont"));
                stack.PushMenu(dialog);
                // Fifty 100 ms frames, five seconds in all, let the slide-in finish before the
                // opacity test begins.
                for (int i = 0; i < 50; i++) // the dialog slides in
                    stack.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));

                // Opacity runs from 0 to 250 over 1000 ms. One 400 ms update that reaches the
                // dialog once gives 100. Two updates in the same frame would give about 200.
                dialog.EnqueueAnimation(new ByteAnimation(0, 250, 1000, AnimPlayEnum.Once, AnimPropertyEnum.Opacity));
                stack.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(400)));
                return dialog.Opacity;
            });
            Assert.InRange(opacity, 95, 105);
        }

        [Fact]
        public void ADialogPoppedWithoutAnimationIsNoLongerUpdated()
        {
            byte[] opacity = RunningGame.On(g =>
            {
                var stack = new MenuStack();
                var dialog = (DialogControl)UIControlLoader.LoadUIControl(
                    GameContext.Resources.GetResource<UIControlConfig>("MainMenu"), GameContext.Content.Load<SpriteFont>("MenuFont"));
                stack.PushMenu(dialog);
                for (int i = 0; i < 50; i++)
                    stack.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100)));

                // Pops the dialog without an animation. The opacity read before and after the 400
                // ms update must then be equal, because the stack no longer updates it.
                stack.PopMenu(false);
                dialog.EnqueueAnimation(new ByteAnimation(0, 250, 1000, AnimPlayEnum.Once, AnimPropertyEnum.Opacity));
                byte before = dialog.Opacity;
                stack.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(400)));
                return new[] { before, dialog.Opacity };
            });
            Assert.Equal(opacity[0], opacity[1]);
        }
    }

    [Collection("RunningGame")]
    public class UIControlTests
    {
        /// <summary>
        /// Loads the control config stored under resID with MenuFont and casts it to the requested
        /// control type.
        /// </summary>
        static T Loaded<T>(PelrabexGame game, string resID) where T : UIControl
        {
            return (T)UIControlLoader.LoadUIControl(GameContext.Resources.GetResource<UIControlConfig>(resID), game.Content.Load<SpriteFont>("MenuFont"));
        }

        [Fact]
        public void ALoadedDialogHasItsDefaultItemSelected()
        {
            // ConfirmExitMenu starts with index 0 selected.
            Assert.Equal(0, RunningGame.On(g => Loaded<DialogControl>(g, "ConfirmExitMenu").SelectedIndex));
        }

        [Fact]
        public void AControlNotLoadedIsLeftUnloadedWhenNotToBeLoaded()
        {
            Assert.Null(RunningGame.On(g =>
            {
                // After RemoveControl, GetControl with false returns null instead of loading the
                // control again.
                UIControlLoader.RemoveControl("ConfirmExitMenu");
                return UIControlLoader.GetControl("ConfirmExitMenu", g.Content.Load<SpriteFont>("MenuFont"), false);
            }));
        }

        [Fact]
        public void NewLinesOfAnInfoDialogReplaceItsOldOnes()
        {
            Assert.Equal(2, RunningGame.On(g =>
            {
                var dialog = Loaded<InfoDialog>(g, "blankDlg");
                // Setting two lines must leave exactly two FormattedLabel children, with any
                // earlier lines replaced.
                dialog.Lines = new[] { "Press [A]", "to go on" };
                return dialog.Children.OfType<FormattedLabel>().Count();
            }));
        }

        [Fact]
        public void PlainTextAfterATallButtonIsDrawnOnItsLine()
        {
            float[] bias = RunningGame.On(g =>
            {
                var label = new FormattedLabel { Font = g.Content.Load<SpriteFont>("PointFont") };
                // Maps the [A] marker to the ALabelButton sprite. With the marker in the text,
                // m_FontYBias is positive. With plain text alone it goes back to 0.
                label.AddFormat("[A]", "ALabelButton");
                label.Text = "Press [A]";
                float tall = Playing.Field<float>(label, "m_FontYBias");
                label.Text = "Press";
                return new[] { tall, Playing.Field<float>(label, "m_FontYBias") };
            });
            Assert.True(bias[0] > 0);
            Assert.Equal(0, bias[1]);
        }

        [Fact]
        public void ALabelsAnimationTakesAWholeLongFrame()
        {
            var label = new LabelControl();
            // Opacity runs from 0 to 200 over 2000 ms. A single 1500 ms update gives 150 if the
            // whole frame time is applied, inside the 145 to 155 range checked.
            label.EnqueueAnimation(new ByteAnimation(0, 200, 2000, AnimPlayEnum.Once, AnimPropertyEnum.Opacity));
            label.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(1500)));
            Assert.InRange(label.Opacity, 145, 155);
        }

        [Fact]
        public void AVerticalScrollBarIsAsHighAsItIsLong()
        {
            Assert.Equal(300, RunningGame.On(g =>
            {
                // After OnLoad, a vertical bar's Height equals its ControlLength of 300.
                var bar = new ScrollBarControl { IsVertical = true, ControlLength = 300 };
                bar.OnLoad(g.Content);
                return bar.Height;
            }));
        }

        [Fact]
        public void AShortNameIsDrawnInTheTextInput()
        {
            RunningGame.Do(g =>
            {
                // CursorIndex 9 lies past the end of the two-character "Bo". The test passes if
                // drawing does not throw.
                var input = new TextInputControl { Font = g.Content.Load<SpriteFont>("MenuFont"), CursorIndex = 9 };
                input.Text = "Bo";
                using (var batch = new SpriteBatch(g.GraphicsDevice))
                {
                    batch.Begin();
                    input.DrawDuringSpriteBatch(batch);
                    batch.End();
                }
            });
        }

        [Fact]
        public void ClearingACharacterInTheTextInputIsHandledInput()
        {
            Assert.True(RunningGame.On(g =>
            {
                InputMapping menu = InputManager.MenuMapping;
                // The PressedInput has CheckInput run on it once before it is mapped to
                // UseAirstrike in a fresh menu mapping. The original mapping is restored in
                // finally.
                PressedInput clear = PressedInput.Pressed();
                clear.CheckInput(null);
                InputManager.MenuMapping = new InputMapping();
                InputManager.MenuMapping.AddMapping(InputActions.UseAirstrike, clear);
                // Update returns true when the text input handled the action.
                try { return new TextInputControl().Update(new GameTime()); }
                finally { InputManager.MenuMapping = menu; }
            }));
        }
    }

    [Collection("RunningGame")]
    public class SpriteTests
    {
        [Fact]
        public void UnloadingASpriteLeavesItsSharedTextureToTheOthers()
        {
            Assert.False(RunningGame.On(g =>
            {
                // Two sprites from the same resource load through the same content manager. After
                // the first is unloaded, the 'button' texture read through that manager must not
                // be disposed.
                ISprite first = SpriteLoader.CreateSprite("ALabelButton"), second = SpriteLoader.CreateSprite("ALabelButton");
                first.LoadContent(g.Content);
                second.LoadContent(g.Content);
                first.UnloadContent(g.Content);
                return g.Content.Load<Texture2D>("button").IsDisposed;
            }));
        }
    }

    [Collection("RunningGame")]
    public class ScreenManagerTests
    {
        [Fact]
        public void AShownScreenThatIsUnloadedIsNoLongerShown()
        {
            // Starts an Easy game, unloads the current screen by name, and checks that a different
            // screen is current. It then returns to the title so later tests start there.
            RunningGame.FromTitle();
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("StartSinglePlayerGame", "Easy"));
            IGameScreen game = RunningGame.On(g => GameContext.GameScreenManager.CurrentScreen);
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("UnloadScreen", game.ScreenName));
            Assert.NotSame(game, RunningGame.On(g => GameContext.GameScreenManager.CurrentScreen));
            RunningGame.FromTitle();
        }

        [Fact]
        public void ANewResolutionReleasesTheOldScreenTexture()
        {
            Assert.True(RunningGame.On(g =>
            {
                // The private ShaderTexture render target is read before the resolution changes to
                // 1280×720, and must be disposed afterwards.
                var old = Playing.Field<RenderTarget2D>(GameContext.GameScreenManager, "ShaderTexture");
                GameContext.GameScreenManager.OnScreenResolutionChanged(1280, 720);
                return old.IsDisposed;
            }));
        }
    }

    [Collection("RunningGame")]
    public class ParticleEmitterTests
    {
        // One update of an emitter of the red pieces' explosion particles, made as a piece's explosion makes one.
        static int Emitted(int delayMS, int perEmit, int max, int frameMS)
        {
            // Builds one emitter with the given delay, count per emit, maximum, lifetime "800",
            // the red piece explosion particle and seed 1. Runs one update of frameMS and returns
            // how many particles were created.
            return RunningGame.On(g =>
            {
                var emitter = new ParticleEmitter { CreationDelay = TimeSpan.FromMilliseconds(delayMS), NumParticlesPerEmit = perEmit, MaxParticlesToCreate = max, ParticleLifeTime = "800" };
                emitter.ResetParticleConfigs();
                emitter.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("RedPieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                emitter.InitializeEmitter(g.Content, new RandomNumStream(1));
                emitter.UpdateEmitter(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(frameMS)));
                return emitter.ParticlesCreated;
            });
        }

        [Fact]
        public void AnEmitterWithoutDelayEmitsOnItsFirstUpdate()
        {
            // With no delay, one particle per emit, no maximum (-1) and a 16 ms frame, between 1
            // and 16 particles are created.
            Assert.InRange(Emitted(0, 1, -1, 16), 1, 16);
        }

        [Fact]
        public void ALongFrameEmitsNoMoreThanTheEmittersMaximum()
        {
            // Four 10 ms delays fit in the 40 ms frame, at eight particles each, which is more
            // than the maximum of 24 that the result must equal.
            Assert.Equal(24, Emitted(10, 8, 24, 40));
        }

        [Fact]
        public void ANewEmitterTakesAParticleType()
        {
            var emitter = new ParticleEmitter();
            emitter.AddParticleType(RunningGame.On(g => GameContext.Resources.GetResource<Animatable2DConfig>("RedPieceExplosionParticle")), WeightsDictionary.ProportionalWeightMarker);
            // The emitter is never initialized. With one proportional type, the value 0.5 maps to
            // index 0, the only type.
            Assert.Equal(0, emitter.SpriteWeights.GetKeyIndexFromValue(0.5));
        }
    }
}
