/*
 * Holds string constants shared across the library: the token that marks a proportional weight,
 * and the element names, attribute names, page type values and trigger action names used when
 * reading level and config XML. The nested XML class groups the XML names. DialogTutorialPage,
 * TestTriggerAction and PieceWeightsConfig look up elements and attributes through these names, so
 * changing a value here changes which XML those readers accept.
 */
namespace SelbeVan.Common
{
    class Constants
    {
        /// <summary>
        /// WeightsDictionary does not read this constant; it tests for its own literal "*".
        /// </summary>
        public const string ProportionalWeightToken = "*";

        internal class XML
        {
            //Common weight element and atrib trains
            public const string WeightElem = "Weight";
            /// <summary>
            /// PieceWeightsConfig requires both this attribute and key on every Weight element.
            /// </summary>
            public const string WeightAttr = "weight";
            public const string WeightKey = "key";

            public const string DialogElem = "Dialog";
            public const string DialogPageElem = "DialogPage";
            public const string DialogPageTypeAttr = "type";
            public const string DialogPageTutorialType = "tutorial";
            public const string DialogPageStatisticType = "statistic";
            public const string DialogPageMenuType = "menu";

            // "Tutorial" Dialog type xml constants
            public const string DiagTitleAttr = "title";
            /// <summary>
            /// DialogTutorialPage requires exactly one Text element under a tutorial page.
            /// </summary>
            public const string DiagTextElem = "Text";

            // Trigger Element Attributes.
            public const string TriggerElem = "Trigger";

            // statistic type trigger events might have this.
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

            // A Debug trigger action for testing the triggering mechanism.
            public const string TestPrintTriggerAction = "TestPrint";
            /// <summary>
            /// TestTriggerAction reads this attribute and uses its NoMessage text when it is
            /// absent.
            /// </summary>
            public const string TestPrintMessageAttr = "msg";

            // Config<T> stuff:
            public const string ConfigIDAttr = "resID";
            public const string AddConfigElem = "add";

            public const string ConfigFileElem = "ConfigFile";

            public const string FileNameAttr = "name";

            public const string ScoreElem = "Score";
            public const string PlayerNameAttr = "player";
            public const string PlayerScoreAttr = "score";
        }
    }

}
