using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna.Input
{
	/// <summary>
	/// Abstract class that has more control over authoring classes that manage input
	/// from xbox360 joypads versus keyboards, etc.
	/// </summary>
	public abstract class ControlInputBase : IControlInput
	{
#region Members

	private bool m_IsReady;

	private TimeSpan m_TimeSinceInputInactive;
	private bool m_InputInactiveGuard;

	private bool m_LastInputCheckResult;

	/// <summary>
	/// Tracks how long since we've last read a joystick axis
	/// </summary>
	private TimeSpan m_TimeSinceLastActionFired;

#endregion

#region Implementation methods

	public abstract IControlInput CloneInput();

	/// <summary>
	/// Test for control input, and returns result. At this level, simply
	/// returns whether or not the control test passed for any one of the player indices
	/// parameter.
	/// </summary>
	/// <param name="indices">A list of player indices to test</param>
	/// <returns></returns>
	protected abstract bool OnCheckInput(PlayerIndex[] indices);

#endregion

#region Construction

		public ControlInputBase()
		{
			// InputResetTime stays at TimeSpan.Zero here, so by default the release guard clears
			// on the next check and does not block that check.
			SamplingPeriod = TimeSpan.FromMilliseconds(1000);
		}

#endregion

#region IControInput Members

		public bool IsReady { get { return m_IsReady; } }

		/// <summary>
		/// Edge-and-repeat detector. It returns true on the first frame the control is active, then
		/// once per SamplingPeriod of continuous hold. After a release, input is ignored until
		/// InputResetTime has accumulated.
		/// </summary>
		public virtual bool CheckInput(GameTime gameTime, params PlayerIndex[] indices)
		{
			// IsReady reflects only the most recent call.
			m_IsReady = false;

			bool allowedInputCheck = true;
			// See if we're inside a "blackout" timeframe, where an input control was
			// recently released, but a control is erroneously being held
			if (m_InputInactiveGuard)
			{
				// Guard time accumulates only on frames where CheckInput is called.
				m_TimeSinceInputInactive += gameTime.ElapsedGameTime;
				if (m_TimeSinceInputInactive >= InputResetTime)
				{
					m_InputInactiveGuard = false;
					m_TimeSinceInputInactive = TimeSpan.Zero;
				}
				else
				{
					// Not yet finished with reset time, so don't register input
					allowedInputCheck = false;
				}
			}

			if (allowedInputCheck)
			{
				// During the guard OnCheckInput is skipped, so state a derived class sets inside
				// it is not refreshed.
				bool thisInputCheckResult = OnCheckInput(indices);
	
				// If this input check has passed and it wasn't so at the last test, it's
				// the first control registered for the appropriate player index
				if (thisInputCheckResult && !m_LastInputCheckResult)
				{
					// reset time since input fired guard
					m_TimeSinceLastActionFired = TimeSpan.Zero;
	
					// Take note that the input check has passed
					m_LastInputCheckResult = true;
	
					m_IsReady = true;
					return true;
				}
				// If this input check passed and the last test also passed, we've
				// either sustained holding this control for a longer than one frame give,
				// or, we've have been holding the control long enough to have met our
				// input sampling delay
				// This logic prevents us from swallowing single control presses
				// due to the engine being so fast that we only get one frame of
				// keyboard input.  It also prevents from getting false positives
				// for control input when, say holding a joystick axis used for
				// controlling movement with one player's character at the exact same moment
				else if (thisInputCheckResult && m_LastInputCheckResult)
				{
					m_TimeSinceLastActionFired += gameTime.ElapsedGameTime;
	
					// track how long we've actually been holding this control
					// If we've been holding it longer than our sampling delay, then we
					// return that we have a new unique input action ready
					if (m_TimeSinceLastActionFired > SamplingPeriod)
					{
						// reset the timer, so that we don't sustain a series of
						// valid hits
						m_TimeSinceLastActionFired = TimeSpan.Zero;

						m_IsReady = true;
						return true;
					}
				}
				// If this current input test is blank, but the last input test passed,
				// its' the first frame after an input control is released
				// start our blackout guard timeframe
				else if (!thisInputCheckResult && m_LastInputCheckResult)
				{
					// note down that the input check is no longer valid
					m_LastInputCheckResult = false;

					// activate blackout guard
					m_InputInactiveGuard = true;
					// The release frame itself returns false and starts a fresh guard.
					m_TimeSinceInputInactive = TimeSpan.Zero;

					// Reset whatever timers we were using to track control hold
					m_TimeSinceLastActionFired = TimeSpan.Zero;
				}
			}

			return false;
		}
		/// <summary>
		/// Treats the control as already held and starts the guard. After InputResetTime, a
		/// still-held control fires only once SamplingPeriod has passed. A released one starts
		/// another guard instead of firing.
		/// </summary>
		public virtual void ResetInput()
		{
			m_LastInputCheckResult = true;

			m_InputInactiveGuard = true;
			m_TimeSinceInputInactive = TimeSpan.Zero;
			m_TimeSinceLastActionFired = TimeSpan.Zero;
		}
		
		/// <summary>
		/// Copy this implementation's public parameters to another control input
		/// </summary>
		/// <param name="input"></param>
		protected virtual void CopyParamsTo(ControlInputBase input) 
		{
			// Only these two settings are copied; the copy's timers and held state start fresh.
			input.SamplingPeriod = this.SamplingPeriod;
			input.InputResetTime = this.InputResetTime;
		}

		#endregion

#region Properties

	/// <summary>
	/// How long we must wait before we determine that no input control has been
	/// inputted yet
	/// </summary>
	public TimeSpan InputResetTime { get; set; }

	/// <summary>
	/// The player index found during the most recent CheckInput() call
	/// </summary>
	public PlayerIndex LastPlayerIndexInput { get; protected set; }

	/// <summary>
	/// The delay between repeated clicks of this input control
	/// </summary>
	public TimeSpan SamplingPeriod { get; set; }

#endregion

	}
}
