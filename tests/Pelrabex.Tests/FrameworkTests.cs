using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")] // the storage folder is set for the whole process
    public class StorageTests
    {
        // The storage device's folder is under the user's data folder: point it at a fresh one.
        static XnaStorage ReadyStorage()
        {
            string home = Path.Combine(Path.GetTempPath(), "pelrabex-storage-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);

            var storage = new XnaStorage();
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
            scores.LoadScores(storage);
            int[] defaults = scores.Scores.Select(s => s.PlayerScore).ToArray();
            Assert.Equal(10, defaults.Length);

            Assert.Equal(-1, scores.TopScoreRank(scores.GetLowestScore() - 1));
            ScoreInfo best = scores.AddScore("Best", defaults[0] + 1);
            Assert.NotNull(best);
            ScoreInfo third = scores.AddScore("Third", defaults[1] + 1);
            Assert.Null(scores.AddScore("Nobody", scores.GetLowestScore() - 1));
            scores.SaveScores(storage);

            var reloaded = new TopScoreManager();
            reloaded.LoadScores(storage);
            Assert.Equal(new[] { "Best", defaults[0].ToString(), "Third" },
                reloaded.Scores.Take(3).Select((s, i) => i == 1 ? s.PlayerScore.ToString() : s.PlayerName));
            Assert.Equal(10, reloaded.Scores.Count());

            // saving again over the loaded file works too
            reloaded.AddScore("Top", defaults[0] + 100);
            reloaded.SaveScores(storage);
            var again = new TopScoreManager();
            again.LoadScores(storage);
            Assert.Equal("Top", again.Scores.First().PlayerName);
        }
    }

    public class InputMappingTests
    {
        [Fact]
        public void KeysAndButtonsAreMappedToTheirActions()
        {
            var mapping = new InputMapping();
            mapping.LoadFromXml(XElement.Parse(
                @"<InputMapping resID='Test' playerIndex='One'>
                    <Key action='PrimaryAction' key='Enter'/>
                    <GamePadButton action='primaryaction' button='A'/>
                    <Key action='Menu_Close' key='Escape'/>
                    <GamePadThumbStick action='MoveSelectorX' stick='LeftThumbstickXAxis'/>
                  </InputMapping>"));

            var primary = mapping.GetMappings(InputActions.PrimaryAction).ToList();
            Assert.Equal(Keys.Enter, ((KeyboardSwitchControlInput)primary[0]).Key);
            Assert.IsType<GamePadButtonSwitchControlInput>(primary[1]);
            Assert.Equal(Keys.Escape, ((KeyboardSwitchControlInput)mapping.GetMappings(InputActions.Menu_Close).Single()).Key);
            Assert.IsType<GamePadThumbstickRangeControlInput>(mapping.GetMappings(InputActions.MoveSelectorX).Single());
        }

        [Fact]
        public void AnUnknownInputKindIsRefused()
        {
            var mapping = new InputMapping();
            Assert.Throws<NotSupportedException>(() => mapping.LoadFromXml(XElement.Parse(
                "<InputMapping resID='Test' playerIndex='One'><Mouse action='PrimaryAction'/></InputMapping>")));
        }
    }

    public class ResourceTests
    {
        [Fact]
        public void AnAnimationAndASpriteLoadThroughTheGameResources()
        {
            string file = Path.Combine(Path.GetTempPath(), "pelrabex-res-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                @"<Resources>
                    <Animation resID='TestFadeAnim' propertyType='Opacity' startVal='255' endVal='0' endTime='500'/>
                    <Sprite resID='TestSprite' texID='white' position='10, 20'>
                      <Animation propertyType='Scale' startVal='1' endVal='2, 3' playType='PingPong'/>
                    </Sprite>
                  </Resources>");
            GameContext.Resources.LoadResourcesFromFile(file);

            IAnimation fade = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("testfadeanim"));
            var opacity = Assert.IsType<ByteAnimation>(fade);
            fade.UpdateValue(250);
            Assert.InRange(opacity.CurrentValue, 120, 135);

            var sprite = GameContext.Resources.GetResource<SpriteConfig>("TestSprite");
            Assert.Equal("white", sprite.TextureID);
            var scale = Assert.IsType<Vector2Animation>(AnimationLoader.CreateIAnimation(sprite.AnimationConfigs.Single()));
            Assert.Equal(AnimPlayEnum.PingPong, scale.PlayType);
            scale.UpdateValue(1000);
            Assert.Equal(new Vector2(2, 3), scale.CurrentValue);
        }
    }
}
