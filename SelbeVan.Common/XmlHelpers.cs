/*
 * Extension methods that read typed attribute values from XElement nodes, in two kinds. The
 * Required versions throw ArgumentException when the attribute is missing and let parse errors
 * propagate. The others return a default for a missing attribute, and on a parse failure log
 * through Logs.Assets.Critical before returning that default. Numeric values go through the
 * Parse*Token methods, which also accept a low:high spread and then draw a random value from the
 * stream given to SetRandomizer, so SetRandomizer must be called before any spread is parsed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

namespace SelbeVan.Common
{
    public static class XmlHelpers
    {
        // Used to seperate low and high values.  :hardcoded:
        const char SpreadDelimiter = ':';
        /// <summary>
        /// Shared by all token parsing; it stays null until SetRandomizer is called, and replacing
        /// it changes every later spread result.
        /// </summary>
        private static INumStream s_Randomizer;

        public static float GetRequiredFloatAttribute(this XElement node, string attrName)
        {
            XAttribute attr = node.Attribute(attrName);
            if (attr == null)
                throw new ArgumentException(string.Format("Couldn't find required attribute: {0}", attrName));

            // Parse errors, including out-of-range numbers, propagate to the caller rather than
            // being logged.
            return ParseFloatToken(attr.Value);
        }

        public static float GetFloatAttribute(this XElement node, string attrName)
        {
            return GetFloatAttribute(node, attrName, 0.0f);
        }

        /// <summary>
        /// The default is returned both when the attribute is absent and when its value fails to
        /// parse, so the logged error is the only sign of bad data.
        /// </summary>
        public static float GetFloatAttribute(this XElement node, string attrName, float defaultValue)
        {
            XAttribute attr = node.Attribute(attrName);

            if (attr != null)
            {
                try
                {
                    return ParseFloatToken(attr.Value);
                }
                catch
                {
                    Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
                }
            }

            return defaultValue;           
        }

        public static int GetRequiredIntAttribute(this XElement node, string attrName)
        {
            XAttribute attr = node.Attribute(attrName);
            if (attr == null)
                throw new ArgumentException(string.Format("Couldn't find required attribute: {0}", attrName));

            return ParseIntToken(attr.Value);
        }

        public static int GetIntAttribute(this XElement node, string attrName)
        {
            return GetIntAttribute(node, attrName, 0);
        }

        public static int GetIntAttribute(this XElement node, string attrName, int defaultValue)
        {
            XAttribute attr = node.Attribute(attrName);

            if (attr != null)
            {
                try
                {
                    return ParseIntToken(attr.Value);
                }
                catch
                {
                    Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
                }
            }

            return defaultValue;
        }

        public static bool GetRequiredBoolAttribute(this XElement node, string attrName)
        {
            XAttribute attr = node.Attribute(attrName);
            if (attr == null)
                throw new ArgumentException(string.Format("Couldn't find required attribute: {0}", attrName));

            // bool.Parse accepts true or false in any letter case, ignores surrounding whitespace,
            // and throws FormatException on anything else.
            return bool.Parse(attr.Value);
        }

        public static bool GetBoolAttribute(this XElement node, string attrName)
        {
            return GetBoolAttribute(node, attrName, false);
        }

        public static bool GetBoolAttribute(this XElement node, string attrName, bool defaultValue)
        {
            XAttribute attr = node.Attribute(attrName);

            if (attr != null)
            {
                try
                {
                    return bool.Parse(attr.Value);
                }
                catch
                {
                    Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
                }
            }

            return defaultValue;
        }

        public static byte GetRequiredByteAttribute(this XElement node, string attrName)
        {
            XAttribute attr = node.Attribute(attrName);
            if (attr == null)
                throw new ArgumentException(string.Format("Couldn't find required attribute: {0}", attrName));

            return ParseByteToken(attr.Value);
        }

        public static byte GetByteAttribute(this XElement node, string attrName)
        {
            return GetByteAttribute(node, attrName, 0);
        }

        public static byte GetByteAttribute(this XElement node, string attrName, byte defaultValue)
        {
            XAttribute attr = node.Attribute(attrName);

            if (attr != null)
            {
                try
                {
                    return ParseByteToken(attr.Value);
                }
                catch
                {
                    Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
                }
            }

            return defaultValue;
        }

        public static string GetRequiredStringAttribute(this XElement node, string attrName)
        {
            XAttribute attr = node.Attribute(attrName);
            if (attr == null)
                throw new ArgumentException(string.Format("Couldn't find required attribute: {0}", attrName));

            // An attribute present with an empty value returns the empty string, not an error.
            return attr.Value;
        }

        public static string GetStringAttribute(this XElement node, string attrName)
        {
            return GetStringAttribute(node, attrName, string.Empty);
        }

        public static string GetStringAttribute(this XElement node, string attrName, string defaultValue)
        {
            XAttribute attr = node.Attribute(attrName);

            if (attr != null)
            {
                try
                {
                    return attr.Value;
                }
                catch
                {
                    Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
                }
            }

            return defaultValue;
        }

        #region Token Parsing
        public static byte ParseByteToken(string value)
        {
            // An empty or null token parses as 0 rather than throwing.
            if (string.IsNullOrEmpty(value))
                return 0;

            if (value.IndexOf(SpreadDelimiter) != -1)
            {
                // Only the first two pieces are used, so 1:2:3 reads as 1:2; an empty side, as in
                // :5, makes Parse throw FormatException.
                string[] strNums = value.Split(SpreadDelimiter);
                // Each side must fit in a byte (0 to 255), otherwise byte.Parse throws
                // OverflowException.
                byte max = byte.Parse(strNums[0]);
                byte min = byte.Parse(strNums[1]);

                // Min and Max restore the order, so 10:2 behaves like 2:10; with RandomNumStream
                // the result lies in [2, 10) and never reaches the upper bound.
                return (byte) s_Randomizer.Next(Math.Min(max, min), Math.Max(max, min));
            }

            return byte.Parse(value);
        }

        public static int ParseIntToken(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            if (value.IndexOf(SpreadDelimiter) != -1)
            {
                string[] strNums = value.Split(SpreadDelimiter);
                int max = int.Parse(strNums[0]);
                int min = int.Parse(strNums[1]);

                // Same range rule as the byte case: with RandomNumStream, 5:1 yields 1 to 4, and
                // 3:3 always yields 3.
                return s_Randomizer.Next(Math.Min(max, min), Math.Max(max, min));
            }

            return int.Parse(value);
        }

        public static float ParseFloatToken(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0.0f;

            if (value.IndexOf(SpreadDelimiter) != -1)
            {
                string[] strNums = value.Split(SpreadDelimiter);
                // Invariant culture keeps '.' as the decimal point, while the int and byte tokens
                // use the current culture's default parsing.
                float max = float.Parse(strNums[0], CultureInfo.InvariantCulture);
                float min = float.Parse(strNums[1], CultureInfo.InvariantCulture);

                float lowEnd = Math.Min(max, min);
                float upEnd = Math.Max(max, min);
                float randPerc = (float) s_Randomizer.NextDouble();
                // Linear interpolation between the ends: for 2.5:0.5 the ends are 0.5 and 2.5, and
                // a draw of 0.25 gives 0.25 * 2 + 0.5 = 1.0.
                return (randPerc * (upEnd - lowEnd)) + lowEnd;
            }

            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// Sets the stream used by every later spread token for ints, bytes and floats; a seeded
        /// stream makes spreads repeatable.
        /// </summary>
        public static void SetRandomizer(INumStream random)
        {
            s_Randomizer = random;
        }
    }
}
