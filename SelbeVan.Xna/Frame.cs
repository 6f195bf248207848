/*
 * A single animation frame: a texture-source rectangle, its length in milliseconds, and an
 * absolute time that stays 0 unless given.
 */
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
	public class Frame
	{
		
		public Frame(Rectangle coords, int time)
		{
			TexCoords = coords;
			FrameLengthMS = time;
		}

		public Frame(Rectangle coords, int time, int absTime)
			:this(coords, time)
		{
			FrameTimeMS = absTime;
		}

		public Rectangle TexCoords
		{
			get;
			private set;
		}

		public int FrameTimeMS
		{
			get;
			set;
		}
		
		public int FrameLengthMS
		{
			get;
			private set;
		}
	}
}
