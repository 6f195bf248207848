/*
 * Contract for a 2D object whose position, scale, rotation, opacity, color and texture coordinates
 * can be set directly or driven by queued animations. Callers enqueue IAnimation instances, start,
 * pause or stop them, and advance them by elapsed milliseconds through UpdateAnimations. Lookup
 * and removal are keyed by AnimPropertyEnum, and AnimationFinished reports completion.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna
{
    public interface IAnimatable2d
    {
        #region Attributes

        Vector2 Position { get; set; }
        Vector2 Scale { get; set; }
        float Rotation { get; set; }
        byte Opacity { get; set; }
        Color Color { get; set; }
        Rectangle? UVCoords { get; set; }
        
        #endregion

        #region Animation

        bool IsAnimating { get; }
        void StartAnimations();
        void StopAnimations();
        void PauseAnimations();
        void EnqueueAnimation( IAnimation anim, int startingTime, bool autoDequeue );
        void EnqueueAnimation( IAnimation anim, int startingTime );
        void EnqueueAnimation( IAnimation anim );
        void DequeueAnimation( AnimPropertyEnum property );
        IAnimation GetEnqueuedAnimation( AnimPropertyEnum property );
        void UpdateAnimations( int elapsedTimeMS );

        event EventHandler<AnimationFinishedEventArgs> AnimationFinished;

        #endregion
    }
}
