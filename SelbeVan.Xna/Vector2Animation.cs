/*
 * Interpolates a Vector2 between a start and an end value using AnimationBase's CurrentFactor. The
 * shorter constructors fill in a start offset of 0, zero repeats and, when omitted, the Absolute
 * update type. All of them go through the eight-argument InitializeAnimation.
 */
using SelbeVan.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
	#region class: Vector2Animation
	public class Vector2Animation : AnimationBase
	{
		#region method: Constructors
		/// <summary>
		/// Leaves both endpoints at zero until InitializeAnimation is called.
		/// </summary>
		public Vector2Animation()
		{
		}

		public Vector2Animation(Vector2 startingValue, Vector2 endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, updateType);
		}

		public Vector2Animation(Vector2 startingValue, Vector2 endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType)
		{
			InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);
		}

		public Vector2Animation(Vector2 startingValue, Vector2 endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(startingValue, endingValue, startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
		}

		public void InitializeAnimation(Vector2 startingValue, Vector2 endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			// Timing, repeats and target property are handed to the base initializer before the
			// endpoints are stored.
			InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);

			StartingValue = startingValue;
			EndingValue = endingValue;
		}
		#endregion

		#region property: CurrentValue, StartingValue, EndingValue
		public Vector2 StartingValue
		{
			get;
			private set;
		}

		public Vector2 EndingValue
		{
			get;
			private set;
		}

		public Vector2 CurrentValue
		{
			get
			{
				// Interpolated componentwise: start (0, 0), end (100, 40) and factor 0.25 give
				// (25, 10).
				return Vector2.Lerp(StartingValue, EndingValue, CurrentFactor);
			}
		}
		#endregion
	}
	#endregion
}
