/*
 * Adds a frame array to the animation settings: the base attributes are read first, then
 * AnimationLoader.LoadFrames builds Frames from the same element.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public class FrameAnimationConfig : AnimationConfig
    {
        public Frame[] Frames
        {
            get;
            private set;
        }

        public override void LoadFromXML(XElement node)
        {
            base.LoadFromXML(node);

            // Load the frame information
            this.Frames = AnimationLoader.LoadFrames(node);
        }

    }
}
