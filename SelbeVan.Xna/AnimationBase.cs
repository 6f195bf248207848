/*
 * Advances a millisecond-based animation clock and reports when a run ends. A subclass calls
 * InitializeAnimation first, then the owner calls UpdateValue with each frame's elapsed time.
 * UpdateValue moves m_CurrentTimeMS forward or backward and wraps, reflects or clamps it according
 * to PlayType. It then calls the OnUpdateValue hook so the subclass can apply CurrentFactor. It
 * returns false and raises AnimationFinished on the update that ends the run.
 */
using System;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public abstract class AnimationBase : IAnimation
    {
        /// <summary>
        /// Sign applied to elapsed time: 1 plays forward, and -1 plays the return half of a
        /// PingPong cycle.
        /// </summary>
        protected int m_ElapseDirection = 1;

        public event EventHandler<EventArgs> AnimationFinished;

        /// <summary>
        /// Used by our Animatable2D system to update an animation when time changes.
        /// </summary>
        /// <param name="elapsedTimeMS"></param>
        /// <returns></returns>
        public bool UpdateValue(int elapsedTimeMS)
        {
            // A finished Once animation returns true without moving time, calling the hook or
            // raising the event again.
            if (PlayType == AnimPlayEnum.Once && m_CurrentTimeMS >= m_EndTimeMS)
            {
                return true;
            }

            bool retVal = true;

            m_CurrentTimeMS += elapsedTimeMS * m_ElapseDirection;
            if (m_CurrentTimeMS >= m_EndTimeMS)
            {
                if (PlayType == AnimPlayEnum.Repeat)
                {
                    // Carries the overshoot into the next cycle, e.g. end 1000 and time 1030 give
                    // 30. NumRepeats of -1 repeats without limit.
                    m_CurrentTimeMS = m_CurrentTimeMS % m_EndTimeMS;//reset it
                    CurrentRep += 1;
                    if (NumRepeats != -1 && CurrentRep >= NumRepeats)
                    {
                        RaiseAnimationFinished();
                        retVal = false;
                    }
                }
                else if (PlayType == AnimPlayEnum.PingPong)
                {
                    // Reflects the overshoot back from the end, e.g. end 1000 and time 1100 give
                    // 900. A PingPong repeat is counted only when the backward run passes zero.
                    m_CurrentTimeMS = m_EndTimeMS - (m_CurrentTimeMS % m_EndTimeMS);

                    //update by going other direction
                    m_ElapseDirection = -1;
                }
                else if (PlayType == AnimPlayEnum.Once)
                {
                    m_CurrentTimeMS = m_EndTimeMS;//clamp it
                    RaiseAnimationFinished();
                    retVal = false;
                }
            }
            else if (m_CurrentTimeMS < 0 && PlayType == AnimPlayEnum.PingPong)
            {
                // C# % keeps the dividend's sign, so time -50 with end 1000 gives -(-50) = 50.
                m_CurrentTimeMS = -((m_CurrentTimeMS) % m_EndTimeMS);
                m_ElapseDirection = 1;
                CurrentRep += 1;
                if (NumRepeats != -1 && CurrentRep >= NumRepeats)
                {
                    RaiseAnimationFinished();
                    retVal = false;
                }
            }
            OnUpdateValue();
            return retVal;
        }

        protected void RaiseAnimationFinished()
        {
            // Runs the hook before listeners are notified, so on a finishing update of UpdateValue
            // the hook runs twice.
            OnUpdateValue();
            if (AnimationFinished != null)
            {
                AnimationFinished(this, EventArgs.Empty);
            }
        }
        protected virtual void OnUpdateValue()
        {
        }

        protected AnimPropertyEnum m_AnimPropertyType;
        public AnimPropertyEnum PropertyType
        {
            get { return m_AnimPropertyType; }
            set { m_AnimPropertyType = value; }
        }

        protected AnimPlayEnum m_AnimPlayType;
        public AnimPlayEnum PlayType { get { return m_AnimPlayType; } }


        public int NumRepeats { get; set; }
        public int CurrentRep { get; set; }

        protected int m_CurrentTimeMS;
        public int CurrentTimeMS
        {
            get
            {
                return m_CurrentTimeMS;
            }
            set
            {
                m_CurrentTimeMS = value;
            }
        }
        public float CurrentFactor
        {
            // Fraction completed, e.g. 250 of 1000 ms gives 0.25.
            get { return (float)m_CurrentTimeMS / (float)m_EndTimeMS; }
        }

        protected int m_EndTimeMS;
        public int EndTimeMS
        {
            get { return m_EndTimeMS; }
        }

        public AnimPropertyUpdateTypeEnum UpdateType { get; protected set; }

        protected AnimationBase()
        {
        }

        /// <summary>
        /// endTimeMS must be nonzero for Repeat and PingPong, since integer % by zero throws.
        /// </summary>
        protected void InitializeAnimation(int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            m_AnimPlayType = playType;
            NumRepeats = numRepeats;

            PropertyType = propertyType;
            UpdateType = updateType;

            m_EndTimeMS = endTimeMS;
            CurrentTimeMS = startOffsetMS;
        }
    }
}
