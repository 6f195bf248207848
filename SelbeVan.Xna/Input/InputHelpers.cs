using System;
using SelbeVan.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna.Input
{
    /// <summary>
    /// Parse input names from config. Case is ignored, and a null or unknown name makes Enum.Parse
    /// throw.
    /// </summary>
    public class InputHelpers
    {
        /// <summary>
        /// Converts from string to a vector as an enum.
        /// </summary>
        public static GamePadThumbstickVectors ParseThumbstickVectorFromString(string value)
        {
            return (GamePadThumbstickVectors)Enum.Parse(typeof(GamePadThumbstickVectors), value, true);
        }

        /// <summary>
        /// Converts from string to a gamepad button as an enum.
        /// </summary>
        public static Buttons ParseGamePadButtonFromString(string value)
        {
            return (Buttons)Enum.Parse(typeof(Buttons), value, true);
        }

        /// <summary>
        /// Converts from string to a key as an enum.
        /// </summary>
        public static Keys ParseKeyFromString(string value)
        {
            return (Keys)Enum.Parse(typeof(Keys), value, true);
        }
    }
}
