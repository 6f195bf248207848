using System;
using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna.Input
{
    /// <summary>
    /// This is a threshold control method, as in MovePaddle[Action]: -.5 will move the
    /// paddle left by  .5 units
    /// </summary>
    public interface IRangeControlInput : IControlInput
    {
        float Threshold { get; set; }
        float DeadZone { get; set; }
        bool IsInverted { get; set; }
        bool ShouldSaturateAfterThreshold { get; set; }
        /// <summary>
        /// A float, unlike the bool in ISwitchControlInput. The summary gives -.5 as a move left by
        /// .5 units.
        /// </summary>
        float SampledValue { get; }
        float SampleScale { get; }
        bool IsAbsolute { get; }
    }
}
