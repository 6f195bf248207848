using System;

namespace SelbeVan.Xna.Input
{
    /// <summary>
    /// This an on/off control method, as in FireCanon[Action] is on when
    /// left mouse button is down, off when not down
    /// </summary>
    public interface ISwitchControlInput : IControlInput
    {
        /// <summary>
        /// Shadows nothing from the base. True means the control is on, as the summary describes.
        /// </summary>
        bool SampledValue { get; }
    }
}
