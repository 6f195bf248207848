namespace SelbeVan.Xna.Input
{
	/// <summary>
	/// Defines switch control input base
	/// </summary>
	public abstract class SwitchControlInputBase : ControlInputBase, ISwitchControlInput, IControlInput
	{
#region Members

	protected bool m_SampledValue;

#endregion

#region Construction

		public SwitchControlInputBase()
		{
		}

#endregion

#region ISwitchControl members

	/// <summary>
	/// Returns whether or not this control input was sampled as active
	/// </summary>
	public bool SampledValue { get { return m_SampledValue; } }

#endregion

#region ControlInputBase implementation

		/// <summary>
		/// Also clears SampledValue, which otherwise keeps the last OnCheckInput result until a
		/// check reaches it again.
		/// </summary>
		public override void ResetInput()
		{
			base.ResetInput();
			m_SampledValue = false;
		}

#endregion

	}
}
