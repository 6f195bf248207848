using System;
using System.Linq;
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using SelbeVan.Common;

namespace SelbeVan.Xna.Input
{
	/// <summary>
	/// Object for collecting control input from one button on the keyboard.
	/// </summary>
	public class KeyboardSwitchControlInput : SwitchControlInputBase
	{
#region Construction
		
		public KeyboardSwitchControlInput()
		{
		}

		public void InitializeKeyboardSwitchInput(Keys key)
		{
			Key = key;
		}

#endregion

#region Properties
		/// <summary>
		/// Key to collect input from
		/// </summary>
		public Keys Key { get; internal set; }

#endregion

#region ControlInputBase implementation

		/// <summary>
		/// Override of ControlInputBase test for input control for this key
		/// </summary>
		/// <param name="indices"></param>
		/// <returns></returns>
		protected override bool OnCheckInput(PlayerIndex[] indices)
		{
			foreach (PlayerIndex index in indices)
			{
				// The assignment leaves m_SampledValue holding the result for the last index
				// tested. It stops at the first index with the key down, and an empty array leaves
				// the previous value.
				if (m_SampledValue = Keyboard.GetState(index).IsKeyDown(Key))
				{
					LastPlayerIndexInput = index;
					return true;
				}
			}
			return false;
		}

#endregion

#region ILoadableFromXML members

		/// <summary>
		/// Load and deserialize this kind of control input class and its properties from an Xml node
		/// </summary>
		/// <param name="node"></param>
		public void LoadFromXML(XElement node)
		{
			string keyString = XmlHelpers.GetRequiredStringAttribute(node, "key");

			Key 			= InputHelpers.ParseKeyFromString(keyString);

			// allows us to effectively pick how sensitive the control input
			// is, by allowing, or not allowing, sequential repeats of being pressed
			// If the control is held for at least SamplingPeriod MS, then it'll return
			// more than one input opportunity
			SamplingPeriod 	= TimeSpan.FromMilliseconds(XmlHelpers.GetIntAttribute(node, "samplingPeriodMS", 250));
		}

		public override IControlInput CloneInput()
		{
			KeyboardSwitchControlInput newObj = new KeyboardSwitchControlInput();
			CopyParamsTo(newObj);
			return newObj;
		}

		/// <summary>
		/// CloneInput picks this overload because newObj is typed as KeyboardSwitchControlInput. It
		/// adds Key on top of the base copy.
		/// </summary>
		protected void CopyParamsTo(KeyboardSwitchControlInput input)
		{
			base.CopyParamsTo(input);
			input.Key = this.Key;
		}

#endregion

	}
}
