/*
 * Runs an on-screen countdown. StartCountdown shows the first number, and Update steps the count
 * down each time more than DelayBetween has built up. When the count reaches zero, an animated go
 * sprite starts in place of another number. Each number is a Label with position and opacity
 * animations, and it removes itself from m_Labels when its opacity animation ends. When the go
 * sprite's opacity animation ends, the control deactivates and raises DoneEvent. Update and
 * DrawDuringSpriteBatch do nothing while IsActive is false, so the owner must call StartCountdown
 * and then drive both every frame.
 */
using System;
using System.Collections.Generic;
using SelbeVan.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PelrabexXna
{
    public class CountdownControl
    {
        /// <summary>
        /// Loads the go sprite and font once so every count label can reuse them; Position starts
        /// at (400, 350) and DelayBetween at 0.75 seconds.
        /// </summary>
        public CountdownControl(int startingCount)
        {
            this.Position = new Vector2(400, 350);
            this.DelayBetween = TimeSpan.FromSeconds(0.75);

            m_GoSprite = SpriteLoader.CreateSprite("GoLogo");
            m_GoSprite.LoadContent(GameContext.Content);

            m_Labels = new List<Label>();
            m_Font = GameContext.Content.Load<SpriteFont>("BigFont");

            StartingCount = startingCount;
        }

        public bool IsActive { get; set; }
        public int StartingCount{get;private set;}
        public int CurrentCount { get; private set; }

        /// <summary>
        /// Restarts from StartingCount, drops labels left from an earlier run and resets the timer
        /// so the first step waits a full delay. For a count of 3, the beep and the label "3"
        /// appear at once.
        /// </summary>
        public void StartCountdown()
        {
            m_Labels.Clear();

            CurrentCount = StartingCount;

            this.m_TimeSinceLastAdd = TimeSpan.Zero;

            this.IsActive = true;

            if (CurrentCount > 0)
            { 
                GameContext.Audio.PlaySound("CountdownBeep");
                AddCountLabel();
            }
        }

        /// <summary>
        /// Hides everything at once; DoneEvent is not raised on this path.
        /// </summary>
        public void StopCountdown()
        {
            this.IsActive = false;
            this.m_Labels.Clear();
        }

        /// <summary>
        /// The label takes the control's current Position and the count as it is now, so it must be
        /// called after CurrentCount changes.
        /// </summary>
        private void AddCountLabel()
        {
            Label label = new Label();
            label.Font = m_Font;
            label.Text = CurrentCount.ToString();
            label.Color = Color.Yellow;
            label.Position = Position;

            AddAnimations(label);

            m_Labels.Add(label);
        }

        /// <summary>
        /// Queues a position animation and then an opacity animation; the finish handler acts only
        /// on the opacity one, so a label leaves the list when that animation ends.
        /// </summary>
        private void AddAnimations(IAnimatable2d animatableObject)
        {
            IAnimation labelPositionAnimation = AnimationLoader.CreateIAnimation("PointsLabelPositionAnim");
            animatableObject.EnqueueAnimation(labelPositionAnimation);

            IAnimation labelOpacityAnimation = AnimationLoader.CreateIAnimation("GoCountdownOpacityAnim");
            animatableObject.EnqueueAnimation(labelOpacityAnimation);

            animatableObject.AnimationFinished += OnLabelAnimationFinished;
        }

        public Vector2 Position { get; set; }

        public void Update(GameTime gameTime)
        {
            if (this.IsActive)
            {
                // Elapsed time builds up each frame; the strict comparison and the reset to zero
                // drop any time beyond the delay, so each step takes slightly more than
                // DelayBetween.
                m_TimeSinceLastAdd += gameTime.ElapsedGameTime;

                if (m_TimeSinceLastAdd > DelayBetween && CurrentCount > 0)
                {
                    m_TimeSinceLastAdd = TimeSpan.Zero;
                    CurrentCount--;

                    // For StartingCount 3, the label "3" is shown at start, the next two steps add
                    // "2" and "1", and the third step reaches 0 and starts the go sprite instead
                    // of a label.
                    if (CurrentCount > 0)
                    {
                        AddCountLabel();
		                GameContext.Audio.PlaySound("CountdownBeep");
                    }
                    else if (CurrentCount == 0)
                    {
                        m_GoSprite.Position = Position;

                        IAnimation labelPositionAnimation = AnimationLoader.CreateIAnimation("PointsLabelPositionAnim");
                        m_GoSprite.EnqueueAnimation(labelPositionAnimation);

                        IAnimation labelOpacityAnimation = AnimationLoader.CreateIAnimation("GoCountdownOpacityAnim");
                        // Only this animation ends the countdown; its handler clears IsActive and
                        // raises DoneEvent.
                        labelOpacityAnimation.AnimationFinished += this.OnGoOpacityDone;

                        m_GoSprite.EnqueueAnimation(labelOpacityAnimation);
                        GameContext.Audio.PlaySound("CountdownBeep");

                    }
                }
                // The go sprite is updated and drawn only once the count reaches zero, so it stays
                // hidden while numbers are shown.
                if (CurrentCount <= 0)
                {
                    this.m_GoSprite.UpdateSprite(gameTime);
                }

                // Labels keep updating after zero so the last number can finish its animations
                // alongside the go sprite.
                for (int i = 0; i < this.m_Labels.Count; i++)
                {
                    this.m_Labels[i].Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Detaches itself from the finished animation before deactivating; after this, Update and
        /// DrawDuringSpriteBatch stop and the go sprite is no longer drawn.
        /// </summary>
        private void OnGoOpacityDone(object sender, EventArgs e)
        {
            IAnimation anim = (sender as IAnimation);
            anim.AnimationFinished -= this.OnGoOpacityDone;
            this.IsActive = false;

            if (this.DoneEvent != null)
            {
                DoneEvent(this, EventArgs.Empty);
            }
        } 

        /// <summary>
        /// Labels send both their position and opacity finish notifications here; only the opacity
        /// one unsubscribes and removes the label.
        /// </summary>
        private void OnLabelAnimationFinished(object sender, AnimationFinishedEventArgs e)
        {
                IAnimatable2d animatable = (IAnimatable2d)sender;

                if (e.AnimatedProperty == AnimPropertyEnum.Opacity)
                {
                    animatable.AnimationFinished -= this.OnLabelAnimationFinished;
                    this.m_Labels.Remove((Label)animatable);
                }
        }

        public void DrawDuringSpriteBatch(SpriteBatch batch)
        {
            if (this.IsActive)
            {
                if (CurrentCount <= 0)
                {
                    this.m_GoSprite.DrawSpriteDuringSpriteBatch(batch);

                }

                for (int i = 0; i < this.m_Labels.Count; i++)
                {
                    this.m_Labels[i].DrawDuringSpriteBatch(batch);
                }
            }
        }

        /// <summary>
        /// Minimum time between count steps, fixed at construction.
        /// </summary>
        public readonly TimeSpan DelayBetween;
        ISprite m_GoSprite;

        
        List<Label> m_Labels;

        TimeSpan m_TimeSinceLastAdd;

        SpriteFont m_Font;


        #region Events

        public event EventHandler<EventArgs> DoneEvent;

        #endregion
    }
}
