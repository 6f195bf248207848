/*
 * Holds string constants, each equal to its own field name, for other code to use as lookup names;
 * TopScoresScreen, for one, passes Resources.HighScoresBackground to
 * GameContext.Resources.GetResource to build its background sprite. Resources holds the board,
 * background, animation, particle and label names, and MenuResources holds the menu and dialog
 * names.
 */
namespace PelrabexXna
{
    /// <summary>
    /// Defines the name of all the resources needed for the game.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Because these are const, each value is copied into calling code when that code is
        /// compiled, so a changed value only takes effect in code rebuilt against it.
        /// </summary>
        public const string Selector = "Selector";
        public const string CommandPiece = "CommandPiece";
        public const string Stone = "Stone";
        public const string Blue = "Blue";
        public const string Green = "Green";
        public const string Purple = "Purple";
        public const string Red = "Red";
        public const string Yellow = "Yellow";

        /// <summary>
        /// Ten names, one for each unordered pair of the five colours above, with the
        /// alphabetically earlier colour always first, so no Green_Blue or Yellow_Red name exists.
        /// </summary>
        public const string Blue_Green = "Blue_Green";
        public const string Blue_Purple = "Blue_Purple";
        public const string Blue_Red = "Blue_Red";
        public const string Blue_Yellow = "Blue_Yellow";
        public const string Green_Purple = "Green_Purple";
        public const string Green_Red = "Green_Red";
        public const string Green_Yellow = "Green_Yellow";
        public const string Purple_Red = "Purple_Red";
        public const string Purple_Yellow = "Purple_Yellow";
        public const string Red_Yellow = "Red_Yellow";

        /// <summary>
        /// Item names all end in Item except Leaf.
        /// </summary>
        public const string Leaf = "Leaf";
        public const string BombItem = "BombItem";
        public const string AirstrikeItem = "AirstrikeItem";
        public const string TimestopItem = "TimestopItem";
        public const string RandomizeItem = "RandomizeItem";
        public const string LightningBoltItem = "LightningBoltItem";

        public const string Header = "Header";
        public const string Footer = "Footer";

        //Background names
        public const string winter1_left = "winter1_left";
        /// <summary>
        /// Four seasons, numbers 1 to 3, and a _left and _right name for each: 24 names, all lower
        /// case and following the pattern season, number, underscore, side.
        /// </summary>
        public const string winter1_right = "winter1_right";
        public const string winter2_left = "winter2_left";
        public const string winter2_right = "winter2_right";
        public const string winter3_left = "winter3_left";
        public const string winter3_right = "winter3_right";

        public const string spring1_left = "spring1_left";
        public const string spring1_right = "spring1_right";
        public const string spring2_left = "spring2_left";
        public const string spring2_right = "spring2_right";
        public const string spring3_left = "spring3_left";
        public const string spring3_right = "spring3_right";

        public const string fall1_left = "fall1_left";
        public const string fall1_right = "fall1_right";
        public const string fall2_left = "fall2_left";
        public const string fall2_right = "fall2_right";
        public const string fall3_left = "fall3_left";
        public const string fall3_right = "fall3_right";

        public const string summer1_left = "summer1_left";
        public const string summer1_right = "summer1_right";
        public const string summer2_left = "summer2_left";
        public const string summer2_right = "summer2_right";
        public const string summer3_left = "summer3_left";
        public const string summer3_right = "summer3_right";


        public const string ItemsBackground = "ItemsBackground";
        public const string DelayingBackground = "DelayingBackground";

        //Chompo Name
        public const string ChompoSprite = "ChompoSprite";

        //Animation names
        public const string ChompoPortrait = "ChompoPortrait";
        /// <summary>
        /// Portrait and sprite each have a matching appear and disappear name.
        /// </summary>
        public const string ChompoPortraitAppearAnim = "ChompoPortraitAppearAnim";
        public const string ChompoPortraitDisappearAnim = "ChompoPortraitDisappearAnim";

        public const string ChompoSpriteAppearAnim = "ChompoSpriteAppearAnim";
        public const string ChompoSpriteDisappearAnim = "ChompoSpriteDisappearAnim";

        /// <summary>
        /// Position, scale and opacity of an item each get their own name.
        /// </summary>
        public const string ItemPositionAnim = "ItemPositionAnim";
        public const string ItemScaleAnim = "ItemScaleAnim";
        public const string ItemOpacityAnim = "ItemOpacityAnim";

        public const string ItemListItemScaleAnim = "ItemListItemScaleAnim";

        public const string DelaysolveButtonScaleAnim = "DelaysolveButtonScaleAnim";
        public const string ItemAddedPositionAnim = "ItemAddedPositionAnim";
        public const string ItemAddedScaleAnim = "ItemAddedScaleAnim";

        public const string BoltOpacityAnim = "BoltOpacityAnim";

        //Game Board Resources
        public const string DestroyPieceAnim = "DestroyPieceAnim";
        /// <summary>
        /// ScaleDestroyAnim sits beside DestroyPieceAnim as a separate name.
        /// </summary>
        public const string ScaleDestroyAnim = "ScaleDestroyAnim";
        public const string PieceAppearPositionAnim = "PieceAppearPositionAnim";
        public const string PenaltyPieceAppearPositionAnim = "PenaltyPieceAppearPositionAnim";
        public const string PieceAppearOpacityAnim = "PieceAppearOpacityAnim";
        public const string PointsLabelPositionAnim = "PointsLabelPositionAnim";
        public const string PointsLabelOpacityAnim = "PointsLabelOpacityAnim";

        /// <summary>
        /// The Go countdown has its own opacity name, separate from the general countdown.
        /// </summary>
        public const string GoCountdownOpacityAnim = "GoCountdownOpacityAnim";
        public const string CountdownOpacityAnim = "CountdownOpacityAnim";

        public const string BigCongratsColorAnim = "BigCongratsColorAnim";

        //Logo
        public const string SelbeVanLogo = "SelbeVanLogo";

        //High Scores
        public const string HighScoresBackground = "HighScoresBackground";

        //Paused Screen
        public const string PauseLogo = "PauseLogo";
        public const string PausedBackground = "PausedBackground";

        //Title screen
        public const string TitleLogo = "TitleLogo";

        //Winner screen
        public const string YouWinLogo = "YouWinLogo";
        public const string CongratulationsLogo = "CongratulationsLogo";
        public const string CongratsPlayerOne = "CongratsPlayerOne";
        public const string CongratsPlayerTwo = "CongratsPlayerTwo";

        //GameScreen
        public const string GoLogo = "GoLogo";

        //GameOver Screen
        public const string GameOverLogo = "GameOverLogo";
        public const string GameOverBackground = "GameOverBackground";

        public const string BlackBackground = "BlackBackground";

        /// <summary>
        /// Up and down fades form a pair, as do the logo and text fades further below.
        /// </summary>
        public const string ScreenFadeUpAnim = "ScreenFadeUpAnim";
        public const string ScreenFadeDownAnim = "ScreenFadeDownAnim";

        //Particle names
        public const string ParticleCreatedOpacityAnim = "ParticleCreatedOpacityAnim";
        /// <summary>
        /// Snowflake1a and Snowflake2a are separate names from Snowflake1 and Snowflake2, so each
        /// of the four must be looked up by its exact value.
        /// </summary>
        public const string Butterfly = "Butterfly";
        public const string Bee = "Bee";
        public const string TestSnow = "TestSnow";
        public const string Snowflake1 = "Snowflake1";
        public const string Snowflake2 = "Snowflake2";
        public const string Snowflake1a = "Snowflake1a";
        public const string Snowflake2a = "Snowflake2a";
        public const string RedLeaf1 = "RedLeaf1";
        public const string YellowLeaf1 = "YellowLeaf1";
        public const string Rain = "Rain";
        public const string Pollen = "Pollen";

        public const string TestExplosionParticle = "TestExplosionParticle";
        /// <summary>
        /// One explosion name per piece kind, matching Stone and the five colours at the top.
        /// </summary>
        public const string StonePieceExplosionParticle = "StonePieceExplosionParticle";
        public const string BluePieceExplosionParticle = "BluePieceExplosionParticle";
        public const string GreenPieceExplosionParticle = "GreenPieceExplosionParticle";
        public const string PurplePieceExplosionParticle = "PurplePieceExplosionParticle";
        public const string RedPieceExplosionParticle = "RedPieceExplosionParticle";
        public const string YellowPieceExplosionParticle = "YellowPieceExplosionParticle";
        public const string LightningBallParticle = "LightningBallParticle";

        public const string TestExplosionParticle2 = "TestExplosionParticle2";

        //Item gameboard pass (airstrike)
        public const string AirstrikePlane = "AirstrikePlane";
        public const string PlaneFlyOverAnim = "PlaneFlyOverAnim";

        //Level transition screen
        public const string LevelFadeOutAnim = "LevelFadeOutAnim";

        //Notify Text on GameBoard
        public const string NotifyTextPosAnim = "NotifyTextPosAnim";
        public const string NotifyTextAppearOpacityAnim = "NotifyTextAppearOpacityAnim";
        public const string NotifyTextDisappearOpacityAnim = "NotifyTextDisappearOpacityAnim";

        //Title screen
        public const string LogoFadeInAnim = "LogoFadeInAnim";
        public const string LogoFadeOutAnim = "LogoFadeOutAnim";
        public const string TextFadeUpAnim = "TextFadeUpAnim";
        public const string TextFadeDownAnim = "TextFadeDownAnim";

        //Setup Screen
        public const string DialogSlideInAnim = "DialogSlideInAnim";
        public const string DialogSlideInOpacityAnim = "DialogSlideInOpacityAnim";
        public const string DialogSlideOutAnim = "DialogSlideOutAnim";
        public const string DialogSlideOutOpacityAnim = "DialogSlideOutOpacityAnim";

        //Labels
        public const string AButton = "AButton";
        /// <summary>
        /// Each face button has a plain name here and a matching LabelButton name below.
        /// </summary>
        public const string BButton = "BButton";
        public const string XButton = "XButton";
        public const string YButton = "YButton";

        /// <summary>
        /// Triggers and bumpers have only LabelButton names, with no plain counterpart.
        /// </summary>
        public const string ALabelButton = "ALabelButton";
        public const string BLabelButton = "BLabelButton";
        public const string XLabelButton = "XLabelButton";
        public const string YLabelButton = "YLabelButton";
        public const string StickControlLabelButton = "StickControlLabelButton";
        public const string StartLabelButton = "StartLabelButton";

        public const string LeftTriggerLabelButton = "LeftTriggerLabelButton";
        public const string RightTriggerLabelButton = "RightTriggerLabelButton";
        public const string LeftBumperLabelButton = "LeftBumperLabelButton";
        public const string RightBumperLabelButton = "RightBumperLabelButton";

        //Login
        public const string InputScreen = "InputScreen";
        public const string TrialScreen = "TrialScreen";

        public const string FadePingPongAnim = "FadePingPongAnim";
    }

    /// <summary>
    /// Menu and dialog names kept in a class of their own; no value here repeats a value in
    /// Resources.
    /// </summary>
    public class MenuResources
    {
        //Pause menus
        public const string SinglePlayerPausedMenu = "SinglePlayerPausedMenu";
        /// <summary>
        /// One pause menu name for each of single player, two player and tutorial play.
        /// </summary>
        public const string TwoPlayerPausedMenu = "TwoPlayerPausedMenu";
        public const string TutorialPausedMenu = "TutorialPausedMenu";

        //Setup menus
        public const string MainMenu = "MainMenu";
        public const string SelectDifficultySinglePlayerMenu = "SelectDifficultySinglePlayerMenu";
        public const string SetupRecordGameMenu = "SetupRecordGameMenu";
        public const string SetupTwoPlayerGameMenu = "SetupTwoPlayerGameMenu";
        public const string HowToPlaySelectionMenu = "HowToPlaySelectionMenu";
        public const string ConfirmExitMenu = "ConfirmExitMenu";

        //Input screen menus
        public const string PlayerOnePlugInJoystickDialog = "PlayerOnePlugInJoystickDialog";
        /// <summary>
        /// One plug-in dialog name per player.
        /// </summary>
        public const string PlayerTwoPlugInJoystickDialog = "PlayerTwoPlugInJoystickDialog";

        //Tutorial screenss
        public const string BeginInfo1 = "BeginInfo1";
        /// <summary>
        /// Tutorial pages are numbered from 1 with no gaps.
        /// </summary>
        public const string BeginInfo2 = "BeginInfo2";
        public const string BeginInfo3 = "BeginInfo3";

        public const string BombInfo = "BombInfo";
        public const string AirstrikeInfo = "AirstrikeInfo";
        public const string DelaySolveInfo = "DelaySolveInfo";
        public const string ChompoInfo = "ChompoInfo";
        public const string TimestopInfo = "TimestopInfo";

        public const string HowWeDoItInfo = "HowWeDoItInfo";

        //Two player tutorial screens
        public const string AdvancedTut1 = "AdvancedTut1";
        /// <summary>
        /// Six advanced pages, AdvancedTut1 through AdvancedTut6.
        /// </summary>
        public const string AdvancedTut2 = "AdvancedTut2";
        public const string AdvancedTut3 = "AdvancedTut3";
        public const string AdvancedTut4 = "AdvancedTut4";
        public const string AdvancedTut5 = "AdvancedTut5";
        public const string AdvancedTut6 = "AdvancedTut6";
    }
}
