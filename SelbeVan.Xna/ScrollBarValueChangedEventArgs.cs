using System;

namespace SelbeVan.Xna
{
	/// <summary>
	/// EventArgs class for when a scroll bar's value changes when it is touched
	/// </summary>
	public class ScrollBarValueChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The old value comes first in the parameters but is assigned second; swapping the
		/// arguments at a call site swaps the properties.
		/// </summary>
		public ScrollBarValueChangedEventArgs(float oldValue, float newValue)
		{
			CurrentValue = newValue;
			OldValue = oldValue;
		}

		public float CurrentValue { get; private set; }

		public float OldValue { get; private set; }
	}
}
