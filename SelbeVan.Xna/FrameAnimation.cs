/*
 * Steps through an array of Frames as the base animation's time changes and exposes the current
 * frame's texture rectangle. OnUpdateValue keeps the frame index between calls and walks it
 * forward or backward from there. Because of this, the frames must be ordered by increasing
 * FrameTimeMS.
 */
using System;

using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
	public class FrameAnimation : AnimationBase
	{

		#region method: Constructors
		public FrameAnimation()
		{
		}

		public FrameAnimation(Frame[] frames, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(frames, 0, endTimeMS, playType, 0, propertyType, updateType);	
		}

		public FrameAnimation(Frame[] frames, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType)
		{
			InitializeAnimation(frames, 0, endTimeMS, playType, 0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);	
		}

		public FrameAnimation(Frame[] frames, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(frames, startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
		}

		public void InitializeAnimation(Frame[] frames, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
		{
			InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
			m_Frames = frames;
		}
		#endregion

		#region method: Animation Methods
		/// <summary>
		/// Moving forward, the index advances past every frame whose FrameTimeMS is below the
		/// current time. With frames at 100, 200 and 300 and a time of 250, it stops on index 2.
		/// Moving backward, it steps down while the time precedes the frame. Both directions clamp
		/// to the array bounds.
		/// </summary>
		protected override void OnUpdateValue()
		{
			if (m_ElapseDirection == 1)
			{
				while( m_CurrentTimeMS > m_Frames[m_FrameIndex].FrameTimeMS )
				{
					m_FrameIndex++;
					if (m_FrameIndex > (m_Frames.Length - 1))
					{
						m_FrameIndex = m_Frames.Length - 1;
						return;
					}
				}
			}
			else
			{
				while (m_CurrentTimeMS < m_Frames[m_FrameIndex].FrameTimeMS)
				{
					m_FrameIndex--;
					if (m_FrameIndex <= 0)
					{
						m_FrameIndex = 0;
						return;
					}
				}
			}
		}
		#endregion

		#region property: CurrentValue
		public Rectangle CurrentValue
		{
			get
			{
				return m_Frames[m_FrameIndex].TexCoords;
			}
		}
		#endregion


		// Private member vars
		private Frame[] m_Frames;
		private int m_FrameIndex;
		private TimeSpan m_TimeSinceLastFrameChange;
	}
}
