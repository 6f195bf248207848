/*
 * Shared settings for analog inputs: threshold, dead zone, inversion, saturation and scale, with
 * defaults of 1, 0, off, off and 1. Subclasses write m_SampledValue, and SampledValue applies only
 * the inversion, so 0.4 reads as -0.4 when inverted.
 */
namespace SelbeVan.Xna.Input
{
	public abstract class RangeControlInputBase : ControlInputBase, IRangeControlInput
	{
		public RangeControlInputBase()
		{
			// Threshold before sampling
			Threshold = 1.0f;

			// Default dead zone
			DeadZone = 0.0f;

			// Inverted input direction
			IsInverted = false;

			// Saturate after threshold
			ShouldSaturateAfterThreshold = false;

			// Sample scale
			SampleScale = 1.0f;
		}

		#region IInputControl members
		public float Threshold
		{
			get;
			set;
		}

		public float DeadZone
		{
			get;
			set;
		}

		public bool IsInverted
		{
			get;
			set;
		}

		public bool ShouldSaturateAfterThreshold
		{
			get;
			set;
		}

		public float SampleScale
		{
			get;
			set;
		}
		
		public bool IsAbsolute 
		{
			get;
			protected set;
		}

		public float SampledValue
		{
			get
			{
				if(IsInverted == true)
				{
					return -1.0f * m_SampledValue;
				}
				else
				{
					return m_SampledValue;
				}
			}
		}
		#endregion

		/// <summary>
		/// Copies every setting, including IsAbsolute, which outside code cannot set; the sampled
		/// value itself is not copied.
		/// </summary>
		protected void CopyParamsTo(RangeControlInputBase input)
		{
			base.CopyParamsTo(input);

			input.DeadZone = DeadZone;
			input.IsInverted = IsInverted;
			input.SampleScale = SampleScale;
			input.ShouldSaturateAfterThreshold = ShouldSaturateAfterThreshold;
			input.Threshold = Threshold;

			input.IsAbsolute = IsAbsolute;
		}


		// The value sampled during update
		protected float m_SampledValue;
	}
}
