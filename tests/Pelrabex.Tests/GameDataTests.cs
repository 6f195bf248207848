/*
 * Checks that the game's shipped resource and configuration files hold every id its code asks for,
 * once GameFiles.Load has run the game's static constructor to fill GameContext. The id tables at
 * the top feed the first test. It looks each id up by kind in GameContext.Resources and, for
 * sprite textures and named content, checks that a built .xnb sits under Content. The second test
 * follows every PushDialog command in the menus listed in menus.xml to a dialog that exists. The
 * theory loads each input mapping from GameContext.Config and checks that each listed action has a
 * keyboard key.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using SelbeVan.Xna.Particles;
using Xunit;

namespace Pelrabex.Tests
{
    public class GameDataTests
    {
        // The ids the game's code asks for, by kind.
        static readonly string[] Animations =
        {
            "ScreenFadeUpAnim", "ScreenFadeDownAnim", "DialogSlideInAnim", "DialogSlideInOpacityAnim",
            "DialogSlideOutAnim", "DialogSlideOutOpacityAnim", "LogoFadeInAnim", "LogoFadeOutAnim",
            "PieceAppearOpacityAnim", "PieceAppearPositionAnim", "PenaltyPieceAppearPositionAnim", "ScaleDestroyAnim",
            "DestroyPieceAnim", "PointsLabelPositionAnim", "PointsLabelOpacityAnim", "GoCountdownOpacityAnim",
            "ItemPositionAnim", "ItemOpacityAnim", "ItemScaleAnim", "BoltOpacityAnim", "LevelFadeOutAnim",
            "ItemAddedPositionAnim", "ItemAddedScaleAnim", "ItemListItemScaleAnim", "DelaysolveButtonScaleAnim",
            "PlaneFlyOverAnim", "ChompoPortraitAppearAnim", "ChompoPortraitDisappearAnim", "ChompoSpriteAppearAnim",
            "ChompoSpriteDisappearAnim", "NotifyTextAppearOpacityAnim", "NotifyTextDisappearOpacityAnim",
        };

        /// <summary>
        /// Each id must resolve to a SpriteConfig, and that config's TextureID must name built
        /// content, so a missing texture fails even when the sprite config exists.
        /// </summary>
        static readonly string[] Sprites =
        {
            "BlackBackground", "DialogBackground", "PausedBackground", "HighScoresBackground", "InputScreen",
            "TrialScreen", "CreditsScreen", "SelbeVanLogo", "YouWinLogo", "TitleLogo", "PauseLogo", "Header", "Footer",
            "GameOverBackground", "GameOverLogo", "CongratulationsLogo", "CongratsPlayerOne", "CongratsPlayerTwo",
            "GoLogo", "Selector", "CommandPiece", "ItemsBackground", "DelayingBackground",
            "BombItem", "AirstrikeItem", "TimestopItem", "RandomizeItem", "LightningBoltItem", "AirstrikePlane",
            "ChompoPortrait", "ChompoSprite", "AButton", "BButton", "XButton", "YButton",
            "ALabelButton", "BLabelButton", "XLabelButton", "YLabelButton", "StartLabelButton",
            "StickControlLabelButton", "LeftBumperLabelButton", "LeftTriggerLabelButton", "RightBumperLabelButton",
            "RightTriggerLabelButton",
            "Stone", "Blue", "Green", "Purple", "Red", "Yellow", "Blue_Green", "Blue_Purple", "Blue_Red",
            "Blue_Yellow", "Green_Purple", "Green_Red", "Green_Yellow", "Purple_Red", "Purple_Yellow", "Red_Yellow",
            "StonePieceExplosionParticle", "BluePieceExplosionParticle", "GreenPieceExplosionParticle",
            "PurplePieceExplosionParticle", "RedPieceExplosionParticle", "YellowPieceExplosionParticle",
            "winter_left", "winter_right",
        };

        /// <summary>
        /// Each id must resolve to a DialogControlConfig whose own UID equals the id it was found
        /// by.
        /// </summary>
        static readonly string[] Menus =
        {
            "MainMenu", "SelectDifficultySinglePlayerMenu", "ConfirmExitMenu", "SinglePlayerPausedMenu",
            "TwoPlayerPausedMenu", "PlayerOnePlugInJoystickDialog", "PlayerTwoPlugInJoystickDialog",
        };

        /// <summary>
        /// These are only checked to resolve to a non-null ParticleSystemConfig.
        /// </summary>
        static readonly string[] ParticleSystems =
        {
            "AirstrikeExplosion", "BombExplosion", "PieceExplosion", "lightningBall_effect", "snow_effect1",
        };

        // Content the code loads by name, besides the sprites' textures.
        static readonly string[] ContentAssets =
        {
            "MenuFont", "BigFont", "PointFont", "slider", "scrollbar_thumb3", "delayingContents3", "mainboard",
        };

        /// <summary>
        /// Asset names come without extension: "MenuFont" must exist as Content/MenuFont.xnb,
        /// relative to the tests' working directory.
        /// </summary>
        static void AssertBuilt(string asset)
        {
            Assert.True(File.Exists(Path.Combine("Content", asset + ".xnb")), "no built content for " + asset);
        }

        [Fact]
        public void EveryResourceTheGameAsksForIsShippedAndLoads()
        {
            // Each test calls this, since a class constructor run through RuntimeHelpers runs at
            // most once per type, so later calls do nothing.
            GameFiles.Load();

            foreach (string id in Animations)
            {
                // The null check comes first so a missing id fails with its name, rather than
                // inside CreateIAnimation.
                AnimationConfig config = GameContext.Resources.GetResource<AnimationConfig>(id);
                Assert.True(config != null, "no animation " + id);
                // Building the animation from its config also checks that the config holds enough
                // to make one.
                Assert.NotNull(AnimationLoader.CreateIAnimation(config));
            }
            // the code casts these, or keeps the position slot free for its own movement
            foreach (string id in new[] { "LogoFadeOutAnim", "DialogSlideOutOpacityAnim", "LevelFadeOutAnim" })
                Assert.IsType<ByteAnimation>(AnimationLoader.CreateIAnimation(id));
            // This one must build as a Vector2Animation specifically.
            Assert.IsType<Vector2Animation>(AnimationLoader.CreateIAnimation("ItemListItemScaleAnim"));
            Assert.NotEqual(AnimPropertyEnum.Position, GameContext.Resources.GetResource<AnimationConfig>("ChompoSpriteAppearAnim").PropertyTarget);
            Assert.NotEqual(AnimPropertyEnum.Position, GameContext.Resources.GetResource<AnimationConfig>("ChompoSpriteDisappearAnim").PropertyTarget);

            foreach (string id in Sprites)
            {
                // The lookup is by the base config type, and the as cast turns a config of any
                // other kind under this id into null, which the next assert reports as a missing
                // sprite.
                SpriteConfig sprite = GameContext.Resources.GetResource<Animatable2DConfig>(id) as SpriteConfig;
                Assert.True(sprite != null, "no sprite " + id);
                // The file checked is named by the sprite's TextureID, not by the sprite id.
                AssertBuilt(sprite.TextureID);
            }

            foreach (string id in Menus)
            {
                // Same pattern as the sprites: a config of another kind under the id reads as null
                // and fails with the menu's id.
                DialogControlConfig menu = GameContext.Resources.GetResource<UIControlConfig>(id) as DialogControlConfig;
                Assert.True(menu != null, "no menu " + id);
                // Catches a config found under one id while declaring another UID.
                Assert.Equal(id, menu.UID);
            }
            // This id must be the info-dialog kind, not just any dialog.
            Assert.IsType<InfoDialogControlConfig>(GameContext.Resources.GetResource<UIControlConfig>("blankDlg"));

            foreach (string id in ParticleSystems)
                Assert.True(GameContext.Resources.GetResource<ParticleSystemConfig>(id) != null, "no particle system " + id);

            foreach (string asset in ContentAssets)
                AssertBuilt(asset);
            // Every Asset element anywhere under the root counts; an element without a value
            // attribute makes .Value throw a NullReferenceException instead of failing with a
            // message.
            foreach (XElement asset in XDocument.Load(Path.Combine("Resources", "preloadAssets.xml")).Root.Descendants("Asset"))
                AssertBuilt(asset.Attribute("value").Value);
        }

        [Fact]
        public void EveryDialogAMenuOpensIsShippedAndTheLevelSelectorsAreInThem()
        {
            GameFiles.Load();

            // Items of all menus listed at the top level of menus.xml, each resolved by its resID;
            // entries that resolve to no DialogControlConfig are dropped by OfType rather than
            // failing.
            var items = XDocument.Load(Path.Combine("Resources", "menus.xml")).Root.Elements()
                .Select(e => GameContext.Resources.GetResource<UIControlConfig>(e.Attribute("resID").Value))
                .OfType<DialogControlConfig>()
                .SelectMany(m => m.Children).ToList();

            // Only tags that push a dialog are followed; a null Tag would throw here.
            foreach (string tag in items.Select(i => i.Tag).Where(t => t.StartsWith("cmd:PushDialog(uid:")))
            {
                // For a tag "cmd:PushDialog(uid:X)", Substring leaves "X)" and TrimEnd strips the
                // closing bracket, giving "X".
                string uid = tag.Substring("cmd:PushDialog(uid:".Length).TrimEnd(')');
                Assert.True(GameContext.Resources.GetResource<UIControlConfig>(uid) is DialogControlConfig, "no dialog " + uid);
            }
            // Assert.Single with a predicate needs exactly one scroll-bar item across all menus
            // with both this UID and this command; a copy in a second menu fails as surely as a
            // missing one.
            Assert.Single(items.OfType<ScrollBarMenuItemConfig>(), i => i.UID == "recordGameLevelSelector" && i.Tag == "cmd:StartSinglePlayerGame(NormalRecorded)");
            Assert.Single(items.OfType<ScrollBarMenuItemConfig>(), i => i.UID == "twoPlayerGameLevelSelector" && i.Tag == "cmd:StartTwoPlayerGame()");
        }

        /// <summary>
        /// Each row names a mapping and the actions read from it; the second play mapping lists the
        /// first one's actions without SetMarker and EndRecording.
        /// </summary>
        [Theory]
        [InlineData("DefaultInputMapping", new[] { InputActions.MoveSelectorUp, InputActions.MoveSelectorDown, InputActions.MoveSelectorLeft, InputActions.MoveSelectorRight, InputActions.PrimaryAction, InputActions.SecondaryAction, InputActions.UseBomb, InputActions.UseAirstrike, InputActions.UseTimeStop, InputActions.DelaySolves, InputActions.SetMarker, InputActions.EndRecording })]
        [InlineData("DefaultInputMapping2", new[] { InputActions.MoveSelectorUp, InputActions.MoveSelectorDown, InputActions.MoveSelectorLeft, InputActions.MoveSelectorRight, InputActions.PrimaryAction, InputActions.SecondaryAction, InputActions.UseBomb, InputActions.UseAirstrike, InputActions.UseTimeStop, InputActions.DelaySolves })]
        [InlineData("MenuInputMapping", new[] { InputActions.MoveSelectorUp, InputActions.MoveSelectorDown, InputActions.MoveSelectorLeft, InputActions.MoveSelectorRight, InputActions.PrimaryAction, InputActions.SecondaryAction, InputActions.ShowOptions, InputActions.UseAirstrike, InputActions.ResetGame, InputActions.Menu_Close, InputActions.Menu1, InputActions.Menu2, InputActions.Menu3 })]
        public void EachActionTheGameReadsHasAKey(string mappingId, InputActions[] actions)
        {
            GameFiles.Load();
            // Checked on every row of the theory, though it does not depend on the row.
            foreach (string id in new[] { "Fullscreen", "SafeAreaOverlay", "ShowCompanyLogo", "RequireJoystick", "NoDie" })
                Assert.NotNull(GameContext.Config.GetResource(id));

            var mapping = new InputMapping();
            // A new, empty mapping, so only keys from this config entry are counted.
            mapping.LoadFromXml(GameContext.Config.GetResource(mappingId));

            // GetMappings may give null for an action never mapped; ?. with == true turns that
            // into a failure naming the mapping and action, as it does for an action mapped only
            // to non-keyboard inputs.
            foreach (InputActions action in actions)
                Assert.True(mapping.GetMappings(action)?.OfType<KeyboardSwitchControlInput>().Any() == true, mappingId + " has no key for " + action);
        }
    }
}
