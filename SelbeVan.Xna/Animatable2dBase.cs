using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{ 	
    /// <summary>
    /// Holds at most one animation per AnimPropertyEnum value. Enqueueing for a property that
    /// already has one replaces it.
    /// </summary>
    public class Animatable2dBase: IAnimatable2d 
	{		
		#region Constructor
		public Animatable2dBase()
		{
            UVCoords = null;
            Scale = new Vector2(1f, 1f);
            m_Color = Color.White;
            // One slot per property type. Properties are cast to int to index this array, so enum
            // values must stay below NumAnimationTypes.
            m_Animations = new IAnimation[(int)AnimPropertyEnum.NumAnimationTypes];
		}
        #endregion

        #region Properties
        public virtual Vector2 Position { get; set; }
        /// <summary>
        /// Offset last applied by a relative Position animation. It is subtracted before the new
        /// offset is added, so Position shifts by the change only. With Position 100, old offset 5
        /// and new offset 8: 100 - 5 + 8 = 103.
        /// </summary>
        private Vector2 m_RelPos;
        public virtual Vector2 Scale { get; set; }
        public virtual float Rotation { get; set; }
        /// <summary>
        /// Opacity is the alpha channel of Color, so setting Color also replaces Opacity.
        /// </summary>
        public virtual byte Opacity 
        { 
            get
            {
                return m_Color.A;
            }
            set
            {
                m_Color.A = value;
            }
        }
        private Color m_Color;
        public virtual Color Color 
        { 
            get
            {
                return m_Color;
            }
            set 
            {
                m_Color = value;
            }
        }
        private bool m_IsAnimating;
        public bool IsAnimating
        {
            get { return m_IsAnimating; }
        }
        public Rectangle? UVCoords { get; set; }

        #endregion

        #region Animation

        public void StartAnimations() { m_IsAnimating = true; }
        /// <summary>
        /// Unlike PauseAnimations, this empties every slot, so StartAnimations afterwards has
        /// nothing queued.
        /// </summary>
        public void StopAnimations() 
        { 
            m_IsAnimating = false;

            // Unregister the animations here
            for (int i = 0; i < m_Animations.Length; ++i)
            {
                m_Animations[i] = null;
            }
        }
        /// <summary>
        /// Only clears the flag; queued animations stay in their slots.
        /// </summary>
        public void PauseAnimations() { m_IsAnimating = false; ; }

        protected IAnimation[] m_Animations;

        /// <summary>
        /// Retrieve the running animation with the particular animatbale property.
        /// </summary>
        /// <param name="property"></param>
        /// <returns>The running animation or null if there is none running</returns>
        public IAnimation GetEnqueuedAnimation(AnimPropertyEnum property)
        {
            int index = (int)property;
            if (m_Animations[index] != null)
            {
                return m_Animations[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Add an animation to the queue, at the given starting time.
        /// </summary>
        /// <param name="anim">Animation to enqueue</param>
        /// <param name="startingTime">Time in milliseconds the animation should start.</param>
        public void EnqueueAnimation(IAnimation anim, int startingTime)
        { EnqueueAnimation(anim, startingTime, true); }

        /// <summary>
        /// Add an animation to the queue, at the given starting time. Manual dequeue can also be specified.
        /// </summary>
        /// <param name="anim">Animation to enqueue</param>
        /// <param name="startingTime">Time in milliseconds the animation should start.</param>
        /// <param name="autoDequeue">If false, the animation will have to be manually dequeued, i.e. it will not automatically dequeue itself at the end of the animation.</param>
        public void EnqueueAnimation(IAnimation anim, int startingTime, bool autoDequeue)
        {
            int index = (int)anim.PropertyType;
            anim.PropertyType = anim.PropertyType;
            anim.CurrentTimeMS = startingTime;

            // we register the animation to dequeue itself when finished,
            // to conserve memory.
            if (anim.PlayType == AnimPlayEnum.Once)
            {
                if (autoDequeue)
                    anim.AnimationFinished += new EventHandler<EventArgs>(QueuedAnim_AnimationFinished);
            }

            m_Animations[index] = anim;

            // Applies the value at zero elapsed time at once, so the property reflects the
            // animation before the first UpdateAnimations call.
            anim.UpdateValue(0);
            UpdateProperty(anim);

            m_IsAnimating = true;
        }

        /// <summary>
        /// Remove the animation with the particular animatbale property.
        /// </summary>
        /// <param name="property"></param>
        public void DequeueAnimation(AnimPropertyEnum property)
        {
            // IsAnimating is recomputed: it stays true only while some slot is still filled.
            int index = (int)property;
            m_Animations[index] = null;
            bool fActive = false;
            for (int i = 0; i < m_Animations.Length; ++i)
            {
                if (m_Animations[i] != null)
                    fActive = true;
            }
            m_IsAnimating = fActive;
        }

        /// <summary>
        /// The final value is applied before the slot is cleared and before listeners are told, so
        /// handlers of AnimationFinished see the finished state.
        /// </summary>
        private void QueuedAnim_AnimationFinished(object sender, EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            if (anim != null)
            {
                UpdateProperty(anim);

                // remove it from the registered queue
                DequeueAnimation(anim.PropertyType);

                if (AnimationFinished != null)
                {
                    AnimationFinishedEventArgs args = new AnimationFinishedEventArgs(anim);
                    AnimationFinished(this, args);
                }
            }
        }

        /// <summary>
        /// Add an animation to the queue.
        /// </summary>
        /// <param name="anim">The animation to add.</param>
        public void EnqueueAnimation(IAnimation anim)
        { EnqueueAnimation(anim, 0); }

        /// <summary>
        /// Update the animations that are running, update teh properties if needed.
        /// </summary>
        /// <param name="elapsedTimeMS"></param>
        public void UpdateAnimations(int elapsedTimeMS)
        {
            for (int i = 0; i < m_Animations.Length; ++i)
            {
                if (m_Animations[i] != null)
                {
                    // The property is written only when UpdateValue reports a change.
                    if (m_Animations[i].UpdateValue(elapsedTimeMS))
                        UpdateProperty(m_Animations[i]);
                }
            }
        }

        /// <summary>
        /// Update the named property from our animation.
        /// </summary>
        /// <param name="animation"></param>
        public void UpdateProperty(IAnimation animation)
        {            
            // Each cast assumes the animation's concrete type matches its PropertyType; a mismatch
            // throws InvalidCastException. Property types without a case are ignored.
            switch (animation.PropertyType)
            {
                default:
                    break;

                case AnimPropertyEnum.Position:
                    Vector2Animation vec2Position = (Vector2Animation)animation;
                    if (vec2Position.UpdateType == AnimPropertyUpdateTypeEnum.Absolute)
                    {
                        Position = vec2Position.CurrentValue;
                    }
                    else
                    {
                        Position -= m_RelPos;
                        m_RelPos = vec2Position.CurrentValue;
                        Position += m_RelPos;
                    }
                    break;

                case AnimPropertyEnum.Opacity:
                    ByteAnimation byteOpacity = (ByteAnimation)animation;
                    if (byteOpacity.UpdateType == AnimPropertyUpdateTypeEnum.Absolute)
                    {
                        Opacity = byteOpacity.CurrentValue;
                    }
                    else
                    {
                        Opacity = byteOpacity.CurrentValue;
                    }
                    break;

                case AnimPropertyEnum.Color:
                    ColorAnimation colorValue = (ColorAnimation)animation;
                    if (colorValue.UpdateType == AnimPropertyUpdateTypeEnum.Absolute)
                    {
                        Color = colorValue.CurrentValue;
                    }
                    else
                    {
                        Color = colorValue.CurrentValue;
                    }
                    break;

                case AnimPropertyEnum.Rotation:
                    FloatAnimation rotValue = (FloatAnimation)animation;
                    if (rotValue.UpdateType == AnimPropertyUpdateTypeEnum.Absolute)
                    {
                        Rotation = rotValue.CurrentValue;
                    }
                    else
                    {
                        Rotation = rotValue.CurrentValue;
                    }
                    break;

                case AnimPropertyEnum.Scale:
                    Vector2Animation vec2Scale = (Vector2Animation)animation;
                    if (vec2Scale.UpdateType == AnimPropertyUpdateTypeEnum.Absolute)
                    {
                        Scale = vec2Scale.CurrentValue;
                    }
                    else
                    {
                        Scale = vec2Scale.CurrentValue;
                    }
                    break;

                // Frame and UVCoords both write UVCoords, so when both run, the later slot in the
                // update loop wins.
                case AnimPropertyEnum.Frame:
                    FrameAnimation frameAnim = (FrameAnimation)animation;
                    UVCoords = frameAnim.CurrentValue;

                    break;
                case AnimPropertyEnum.UVCoords:
                    RectangleAnimation uvCoords = (RectangleAnimation)animation;
                    UVCoords = uvCoords.CurrentValue;
                    break;
            }
        }
        
        /// <summary>
        /// This event will be fired when the animation has finished.
        /// </summary>
        public event EventHandler<AnimationFinishedEventArgs> AnimationFinished;
        
        #endregion

        public virtual void LoadFromConfig(Animatable2DConfig config) 
        { 
            AnimationLoader.LoadAnimatableAttributes(this, config);
        }
        
       
	}
} //NameSpace
