/*
 * A switch input that reports true when a chosen gamepad button is held by any of the given
 * players. The button and sampling period come from code or XML, and clones copy the base settings
 * plus the button.
 */
using System;
using System.Xml.Linq;

using SelbeVan.Common;

using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna.Input
{
	public class GamePadButtonSwitchControlInput : SwitchControlInputBase
	{
		public GamePadButtonSwitchControlInput()
		{
			
		}

		public void InitializeGamePadButtonSwitchControlInput(Buttons button)
		{
			Button = button;
		}

		/// <summary>
		/// The Xbox360 controller button this sampler is supposed to monitor.
		/// </summary>
		public Buttons Button
		{
			get;
			internal set;
		}

		protected override bool OnCheckInput(Microsoft.Xna.Framework.PlayerIndex[] indices)
		{
			// Players are checked in array order, and the first one holding the button wins and
			// becomes LastPlayerIndexInput.
			foreach (var player in indices)
			{
				if (GamePad.GetState(player).IsButtonDown(Button))
				{
					LastPlayerIndexInput = player;
					m_SampledValue = true;
					return true;
				}
			}

			return false;
		}

		public void LoadFromXML(XElement node)
		{
			String button = XmlHelpers.GetRequiredStringAttribute(node, "button");
			Button = InputHelpers.ParseGamePadButtonFromString(button);
			// The button attribute is required, while samplingPeriodMS falls back to 80
			// milliseconds.
			SamplingPeriod = TimeSpan.FromMilliseconds(XmlHelpers.GetIntAttribute(node, "samplingPeriodMS", 80));
		}

		public override IControlInput CloneInput()
		{
			var input = new GamePadButtonSwitchControlInput();

			CopyParamsTo(input);

			return input;
		}

		protected void CopyParamsTo(GamePadButtonSwitchControlInput input)
		{
			base.CopyParamsTo(input);

			input.Button = Button;
		}
	}
}
