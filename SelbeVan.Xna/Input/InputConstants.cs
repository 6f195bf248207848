/*
 * Holds the element and attribute names used in input-mapping XML as string constants, so code
 * reading that markup can refer to one shared spelling instead of repeating the literals.
 */
namespace SelbeVan.Xna.Input
{
    public class InputConstants
    {
        /// <summary>
        /// Element names come first and start with a capital letter; the attribute names that
        /// follow are camel-cased.
        /// </summary>
        public const string InputMappingElem = "InputMapping";
        public const string GamePadThumbStickElem = "GamePadThumbStick";
        public const string GamePadButtonElem = "GamePadButton";
        public const string KeyInputElem = "Key";
        public const string PlayerIndex = "playerIndex";
        public const string StickAttr = "stick";
        public const string ActionAttr = "action";
        public const string DeadZoneAttr = "deadZone";
        public const string ThresholdAttr = "threshold";
        public const string SampleScaleAttr = "sampleScale";
        public const string SamplingPeriodAttr = "samplingPeriodMS";
        public const string ShouldUseThresholdAttr = "shouldUseThreshold";
        public const string IsInvertedAttr = "isInverted";
        public const string ButtonAttr = "button";
        public const string KeyAttr = "key";
    }
}
