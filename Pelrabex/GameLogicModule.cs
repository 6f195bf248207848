/*
 * Game-wide tuning constants and the XML element and attribute names used by the level, note,
 * trigger, score and perk loaders. GameLogicModule has only an empty constructor. Constants groups
 * its values in nested classes by purpose: piece names, line-sum bounds and XML names. C# inlines
 * these const values into every caller when it is compiled, so a changed value only takes effect
 * in code that is rebuilt.
 */
using SelbeVan.Common;

namespace Pelrabex
{
    public class GameLogicModule
    {
        public GameLogicModule()
        {
            
        }
    }

    public class Constants
    {
        public const int NumHorzPieces = 8;
        public const int NumVertPieces = 8;

        /// <summary>
        /// TwoPlayerGame compares solved group sizes against this value. A group of 9 pieces is 3
        /// over, so the other player gets 3 penalty pieces. A group of exactly 6 sends none.
        /// </summary>
        public const int NumPiecesForPoints = 6;

        public const int DurationOfRotationInMS = 200;
        public const int TurnsUntilNewPiece = 1;
        public const int TimeTillAddPieceInMS = 10000;
        public const int TimeTillNextLevelInSec = 30;

        public const int PointsForFirstSolvedPieces = 100;
        public const int PointsPerPieceOver = 600;
        public const int PointsPerPieceInSubGroup = 1000;
        public const int PointsPerPieceInSubGroupOver = 8000;

        /// <summary>
        /// QuickSolveQuery counts a group solve as quick while it is younger than this age. A solve
        /// 2999 ms old counts, and one 3000 ms old is dropped.
        /// </summary>
        public const int TimeCutoffForQuickSolveMS = 3000;
        public const int QuickSolveBonusPerGroup = 1000;

        public const int NumberOfNextPiecesToDisplay = 6;

        public const int PieceDiameter = 30;
        /// <summary>
        /// Integer division, so the radius is 15.
        /// </summary>
        public const int PieceRadius = PieceDiameter/2;

        /// <summary>
        /// Used when a Level element has no numPiecesPerAdd attribute, and also by the
        /// parameterless Level constructor.
        /// </summary>
        public const int DefaultNumPiecesPerAdd = 1;

        /// <summary>
        /// Level.CreateNewPiece splits weight keys on the same '_' character. A key such as
        /// "Red_Blue" therefore becomes a two-colour piece.
        /// </summary>
        public const char PieceNameSeparator = '_';

        public const int DelaySolvingMaxTimeMS = 10000;

        public class PieceNames
        {
            public const string Red = "Red";
            public const string Blue = "Blue";
            public const string Green = "Green";
            public const string Yellow = "Yellow";
            public const string Purple = "Purple";
        }

        public class LineSumSolver
        {
            public const int MinSum = 40;
            public const int MaxSum = 50;
        }

        public class XML
        {

            public const string WeightElem = "Weight";
            public const string WeightAttr = "weight";
            public const string WeightKey = "key";

            public const string RenderingInfoElem = "RenderingInfo";

            public const string DialogElem = "Dialog";
            public const string DialogPageElem = "DialogPage";
            public const string DialogPageTypeAttr = "type";
            public const string DialogPageTutorialType = "tutorial";
            public const string DialogPageStatisticType = "statistic";
            public const string DialogPageMenuType = "menu";
            public const string DiagTitleAttr = "title";
            public const string DiagTextElem = "Text";

            /// <summary>
            /// LevelConfig.LoadFromXML requires name, pieceAddDelayMS and timeTillNextLevelSec. It
            /// treats numPiecesPerAdd and nextLevel as optional.
            /// </summary>
            public const string LevelElem = "Level";
            public const string LevelNumAttr = "levelNum";
            public const string LevelNameAttr = "name";
            public const string AddPieceDelayMSAttr = "pieceAddDelayMS";
            public const string NumPiecesPerAddAttr = "numPiecesPerAdd";
            public const string TimeTillNextLevelSecAttr = "timeTillNextLevelSec";
            public const string PiecesWeightsElem = "Pieces";
            public const string ProportionalWeight = "*";
            public const string PowerUpWeightsElem = "PowerUps";
            /// <summary>
            /// Read from the PowerUps element with a default of 0. The same element also holds the
            /// power-up weights.
            /// </summary>
            public const string ProbabilityPerPieceAttr = "probabilityPerPiece";
            public const string NextLevelResIDAttr = "nextLevel";

            /// <summary>
            /// The indented names below an action are the attributes of that action. The comparison
            /// and mod attributes belong to If, and msg belongs to TestPrint.
            /// </summary>
            public const string TriggerElem = "Trigger";
            public const string maxFiresAttr = "maxFires";            
                public const string ShowDialogTriggerAction = "ShowDialog";
                public const string CreatePowerUpTriggerAction = "CreatePowerUp";
                public const string UpdatePowerUpMaxTriggerAction = "UpdatePowerUpMax";
                public const string ChangeLevelTriggerAction = "ChangeLevel";
                public const string AddPointsTriggerAction = "AddPoints";
                public const string ChangeBackgroundTriggerAction = "ChangeBackground";
                public const string ShowTextTriggerAction = "ShowText";
                public const string CauseGameEventTriggerAction = "CauseGameEvent";
                public const string IfTriggerAction = "If";
                    public const string GreaterThanAttr = "gr";
                    public const string LessThanAttr = "lt";
                    public const string LessThanOrEqualAttr = "lq";
                    public const string GreaterThanOrEqualAttr = "gq";
                    public const string EqualToAttr = "eq";
                    public const string ModuloAttr = "mod";
                public const string TestPrintTriggerAction = "TestPrint";
                    public const string TestPrintMessageAttr = "msg";

            public const string ConfigIDAttr = "resID";

            public const string ScoreElem = "Score";
            public const string PlayerNameAttr = "player";
            public const string PlayerScoreAttr = "score";

            public const string LeftImageAttr = "leftImage";
            public const string RightImageAttr = "rightImage";
            public const string LeftFrontImageAttr = "leftFrontImage";
            public const string RightFrontImageAttr = "rightFrontImage";
            public const string BackgroundEffectAttr = "backgroundEffect";

            /// <summary>
            /// LevelsConfig falls back to 20 bombs, 20 airstrikes and 5 time stops as maximums, and
            /// to 0 for each starting count.
            /// </summary>
            public const string MaxBombsAttr = "maxBombs";
            public const string MaxTimeStopsAttr = "maxTimeStops";
            public const string MaxAirstrikesAttr = "maxAirstrikes";
            public const string StartingBombsAttr = "startingBombs";
            public const string StartingTimeStopsAttr = "startingTimeStops";
            public const string StartingAirstrikesAttr = "startingAirstrikes";

            public const string ValueAttr = "value";

            /// <summary>
            /// NoteList.LoadNotes requires msg. It defaults priority to 100 and timeValidMS to
            /// 10000 ms.
            /// </summary>
            public const string NoteElem = "Note";
                public const string NoteMsgAttr = "msg";
                public const string NotePriorityAttr = "priority";
                public const string NoteTimeValidAttr = "timeValidMS";
        }


    }
}
