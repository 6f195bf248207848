using System;

namespace SelbeVan.Xna
{
    public enum AnimPlayEnum
    {
        Once,
        Repeat,
        PingPong
    }

    public enum AnimPropertyUpdateTypeEnum
    {
        Absolute,
        Relative
    }

    public interface IAnimation
    {
        //all animations have a propoerty type
        //all animations have a play type
        //all animation have a end type
        AnimPropertyEnum PropertyType { get; set; }
        AnimPlayEnum PlayType { get; }
        AnimPropertyUpdateTypeEnum UpdateType { get; }

        /// <summary>
        /// Carries plain EventArgs, while IAnimatable2d's event carries AnimationFinishedEventArgs.
        /// </summary>
        event EventHandler<EventArgs> AnimationFinished;
       
        bool UpdateValue( int elapsedTimeMS );
        /// <summary>
        /// Both times are in milliseconds, the same unit as UpdateValue's elapsed argument.
        /// </summary>
        int CurrentTimeMS { get; set; }
        int EndTimeMS { get; }
    }
}
