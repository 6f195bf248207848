using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Linq;

using SelbeVan.Common;

namespace SelbeVan.Xna
{
	/// <summary>
	/// Handy helpers for repeated operations
	/// </summary>
	public class XnaHelpers
	{

#region New Xml Value Parsers

		/// <summary>
		/// Tries to parse an attribute value from an xml node, using type conversion,
		/// assuming that the attribute contains a string in the format of "x,y"
		/// where x and y can be converted into floats.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector2 GetRequiredVector2Attribute(XElement node, string attrName)
		{
			// Required form: a missing attribute throws ArgumentException naming it, and a
			// malformed value is not caught here, so the parser's own exception reaches the
			// caller.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue == null)
				throw new ArgumentException(String.Format("Couldn't find required attribute: {0}", attrName));

			return GetVector2FromString(attrValue.Value);

		}

		/// <summary>
		/// Gets OPTIONAL attribute with default value "0,0", assuming that the attribute 
		/// contains a string in the format of "x,y" where x and y can be converted into floats.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector2 GetVector2Attribute(XElement node, string attrName)
		{
			// Missing or unparsable attribute yields Vector2.Zero; see the three-argument overload
			// for the rules.
			return GetVector2Attribute(node, attrName, Vector2.Zero);
		}

		/// <summary>
		/// Gets OPTIONAL attribute with specified default value, assuming that the attribute 
		/// contains a string in the format of "x,y" where x and y can be converted into floats.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector2 GetVector2Attribute(XElement node, string attrName, Vector2 defaultValue)
		{
			// Optional form: a missing attribute returns the default without logging. A present
			// but malformed value is logged as critical and also returns the default, so a typo in
			// asset XML never stops loading.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue != null)
			{
				try
				{
					return GetVector2FromString(attrValue.Value);
				}
				catch
				{
					Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Tries to parse an attribute value from an xml node, using type conversion,
		/// assuming that the attribute contains a string in the format of "x,y, z"
		/// where x,y and z can be converted into floats.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector3 GetRequiredVector3Attribute(XElement node, string attrName)
		{
			// Required form: missing attribute throws, and parse errors from GetVector3FromString
			// pass through unchanged.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue == null)
				throw new ArgumentException(String.Format("Couldn't find required attribute: {0}", attrName));

			return GetVector3FromString(attrValue.Value);

		}

		/// <summary>
		/// Gets OPTIONAL attribute with default value "0,0,0", assuming that the attribute 
		/// contains a string in the format of "x,y,z" where x,y and z can be converted into floats.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector3 GetVector3Attribute(XElement node, string attrName)
		{
			return GetVector3Attribute(node, attrName, Vector3.Zero);
		}

		/// <summary>
		/// Gets OPTIONAL attribute with specified default value, to get a Vector3 domain space for floating point math.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Vector3 GetVector3Attribute(XElement node, string attrName, Vector3 defaultValue)
		{
			// Same rules as the Vector2 overload: silent default when missing, logged default when
			// malformed.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue != null)
			{
				try
				{
					return GetVector3FromString(attrValue.Value);
				}
				catch
				{
					Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Tries to parse an attribute value from an xml node, using type conversion,
		/// assuming that the attribute conforms to the XNA framework Color structure, which
		/// can basically either be "r, g, b", or "r, g, b, a", where "r","g","b","a" are
		/// all integer values ranging from 0 .. 255.  If three channel values are given, 
		/// we'll just assume the alpha value is 255 i.e. opaque color.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Color GetRequiredColorAttribute(XElement node, string attrName)
		{
			// Required form: missing attribute throws, and parse errors from GetColorFromString
			// pass through unchanged.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue == null)
				throw new ArgumentException(String.Format("Couldn't find required attribute: {0}", attrName));

			return GetColorFromString(attrValue.Value);

		}

		/// <summary>
		/// Gets OPTIONAL attribute with default value "255,255,255,255", assuming the attribute
		/// refers to a color.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Color GetColorAttribute(XElement node, string attrName)
		{
			// Default is opaque white (255,255,255,255), not transparent black.
			return GetColorAttribute(node, attrName, Color.White);
		}

		/// <summary>
		/// Gets OPTIONAL attribute with specified default value, assuming the attribute
		/// refers to a color.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Color GetColorAttribute(XElement node, string attrName, Color defaultValue)
		{
			// Silent default when missing, critical log plus default when malformed.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue != null)
			{
				try
				{
					return GetColorFromString(attrValue.Value);
				}
				catch
				{
					Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Tries to parse an attribute value from an xml node, using type conversion,
		/// assuming that the attribute conforms to the XNA framework Rectangle structure, which
		/// can basically either be "x, y, w, h", where "x","y","w","h" are
		/// all integer values.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Rectangle GetRequiredRectangleAttribute(XElement node, string attrName)
		{
			// Required form: missing attribute throws, and parse errors from
			// GetRectangleFromString pass through unchanged.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue == null)
				throw new ArgumentException(String.Format("Couldn't find required attribute: {0}", attrName));

			return GetRectangleFromString(attrValue.Value);

		}

		/// <summary>
		/// Gets OPTIONAL attribute with default value "0,0,0,0", assuming the attribute
		/// refers to a rectangle structure.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Rectangle GetRectangleAttribute(XElement node, string attrName)
		{
			// Rectangle.Empty is the all-zero rectangle (0,0,0,0).
			return GetRectangleAttribute(node, attrName, Rectangle.Empty);
		}

		/// <summary>
		/// Gets OPTIONAL attribute with specified default value, assuming the attribute
		/// refers to a rectangle structure.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public static Rectangle GetRectangleAttribute(XElement node, string attrName, Rectangle defaultValue)
		{
			// Silent default when missing, critical log plus default when malformed.
			XAttribute attrValue = node.Attribute(attrName);

			if (attrValue != null)
			{
				try
				{
					return GetRectangleFromString(attrValue.Value);
				}
				catch
				{
					Logs.Assets.Critical("Error parsing value for attribute: {0}", attrName);
				}
			}

			return defaultValue;
		}	
		
#endregion

#region Value parsers 

		/// <summary>
		/// Helper for parsing values into a Vector2 XNA math structure
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Vector2 GetVector2FromString(string value)
		{
			// One or two comma-separated floats. Each token is trimmed, so "10, 20" gives (10,
			// 20).
			string[] values = value.Split(',');
			float vectorX;
			float vectorY;
			// A single value fills both components: "2" gives (2, 2), which lets a uniform scale
			// be written once.
			if (values.Length == 1)
			{
				vectorX = XmlHelpers.ParseFloatToken(values[0].Trim());
				vectorY = vectorX;
			}
			else if (values.Length == 2)
			{
				vectorX = XmlHelpers.ParseFloatToken(values[0].Trim());
				vectorY = XmlHelpers.ParseFloatToken(values[1].Trim());
			}
			else
			{
				throw new ArgumentException("Should have exactly one comma to delimit the two values.");
			}

			return new Vector2(vectorX, vectorY);
		}
		
		/// <summary>
		/// Helper for parsing values into an XNA Vector3 structure
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Vector3 GetVector3FromString(string value)
		{
			// Exactly three parts are required. Unlike Vector2 there is no single-value shorthand,
			// so "1" throws.
			string[] values = value.Split(',');
			if (values.Length != 3)
			{
				throw new ArgumentException("Should have exactly two commas to delimit the three values.");
			}

			float vectorX = XmlHelpers.ParseFloatToken(values[0].Trim());
			float vectorY = XmlHelpers.ParseFloatToken(values[1].Trim());
			float vectorZ = XmlHelpers.ParseFloatToken(values[2].Trim());

			return new Vector3(vectorX, vectorY, vectorZ);
		}
		
		/// <summary>
		/// Helper for parsing values into an XNA Color structure
		/// </summary>
		/// <param name="value">String value of a color</param>
		/// <returns></returns>
		public static Color GetColorFromString(string value)
		{
			string[] values = value.Split(',');
			// Three or four byte tokens in r, g, b[, a] order. Any other count throws before a
			// token is parsed.
			if (values.Length != 3 && values.Length != 4)
			{
				throw new ArgumentException("Should have three or four values for a color");
			}

			// With three tokens alpha is forced to 255: "255, 0, 0" gives opaque red.
			if (values.Length == 3)
			{
				byte r = XmlHelpers.ParseByteToken(values[0].Trim());
				byte g = XmlHelpers.ParseByteToken(values[1].Trim());
				byte b = XmlHelpers.ParseByteToken(values[2].Trim());
				return new Color(r, g, b, (byte)255);
			}
			else
			{
				byte r = XmlHelpers.ParseByteToken(values[0].Trim());
				byte g = XmlHelpers.ParseByteToken(values[1].Trim());
				byte b = XmlHelpers.ParseByteToken(values[2].Trim());
				byte a = XmlHelpers.ParseByteToken(values[3].Trim());
				return new Color(r, g, b, a);
			}
		}
		
		/// <summary>
		/// Helper for parsing values into an XNA Rectangle structure
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Rectangle GetRectangleFromString(string value)
		{
			// Order is x, y, width, height: "10, 20, 30, 40" is a 30 by 40 rectangle with its
			// corner at (10, 20).
			string[] values = value.Split(',');
			if (values.Length != 4)
			{
				throw new ArgumentException("Should have exactly four values for a Rectangle structure");
			}

			int x = XmlHelpers.ParseIntToken(values[0].Trim());
			int y = XmlHelpers.ParseIntToken(values[1].Trim());
			int w = XmlHelpers.ParseIntToken(values[2].Trim());
			int h = XmlHelpers.ParseIntToken(values[3].Trim());
			return new Rectangle(x, y, w, h);
		}

		/// <summary>
		/// Expected xml definitions:
		/// Once
		/// PingPong
		/// Repeat
		/// </summary>
		/// <param name="animType"></param>
		/// <returns></returns>
		public static AnimPlayEnum GetAnimPlayEnumFromString(string animType)
		{
			// Exact, case-sensitive match against the enum names, so "pingpong" throws here.
			// Property names below are matched ignoring case.
			if(animType.Equals(AnimPlayEnum.Once.ToString()))
			    return AnimPlayEnum.Once;
			else if (animType.Equals(AnimPlayEnum.PingPong.ToString()))
			    return AnimPlayEnum.PingPong;
			else if (animType.Equals(AnimPlayEnum.Repeat.ToString()))
			    return AnimPlayEnum.Repeat;

			throw new ArgumentException("Unknown animation type");
		}
		
		/// <summary>
		/// Parses an animation property name, ignoring case
		/// </summary>
		/// <param name="propertyType"></param>
		/// <returns></returns>
		public static AnimPropertyEnum GetAnimPropertyEnumFromString(string propertyType)
		{
			// Enum.Parse with ignoreCase true: "opacity" and "Opacity" both work, and an unknown
			// name throws ArgumentException.
			return (AnimPropertyEnum)Enum.Parse(typeof(AnimPropertyEnum), propertyType, true);
		}

#endregion

	}
}
