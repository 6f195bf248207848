/*
 * Holds a start and end Color and reports the colour between them, using the interpolation factor
 * kept by AnimationBase. Timing, play mode, repeats and target property are all passed on to the
 * base initializer. Each convenience constructor funnels into the eight-argument
 * InitializeAnimation. Where they are omitted, it fills in a start offset of 0, zero repeats, the
 * Color property and the Absolute update type.
 */
using SelbeVan.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
	#region class: ColorAnimation
	public class ColorAnimation : AnimationBase
	{
		#region method: Constructors
		/// <summary>
		/// Sets nothing up, so InitializeAnimation must be called before CurrentValue blends
		/// anything but the default colours.
		/// </summary>
		public ColorAnimation()
		{
		}

		public ColorAnimation(Color startingValue, Color endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, updateType);
		}

		public ColorAnimation(Color startingValue, Color endingValue, int endTimeMS, AnimPlayEnum playType)
		{
			InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, AnimPropertyEnum.Color, AnimPropertyUpdateTypeEnum.Absolute);
		}

		public ColorAnimation(Color startingValue, Color endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType) 
		{
			InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);
		}

		public ColorAnimation(Color startingValue, Color endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(startingValue, endingValue, startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
		}

		public void InitializeAnimation(Color startingValue, Color endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			// Base timing is configured first and the endpoints are stored afterwards;
			// CurrentValue reads both endpoints together with CurrentFactor.
			InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
			
			StartingValue = startingValue;
			EndingValue = endingValue;
		}
		#endregion

		#region properties
		public Color CurrentValue
		{
			get
			{
				// Recomputed on every read, so a factor of 0 yields StartingValue and 1 yields
				// EndingValue, with each channel interpolated in between.
				return Color.Lerp(StartingValue, EndingValue, CurrentFactor);
			}
		}

		public Color StartingValue
		{
			get;
			private set;
		}

		public Color EndingValue
		{
			get;
			private set;
		}
		#endregion
	}
	#endregion
}
