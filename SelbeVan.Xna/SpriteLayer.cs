using System;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna
{

    /// <summary>
    /// Defines a bitmap image with layered 2d animations ontop of it.
    /// </summary>
    public class SpriteLayer : Animatable2dBase
    {
        /// <summary>
        /// Gets or sets the id of the texture to draw.
        /// </summary>
        public String TextureID { get; set; }

        /// <summary>
        /// Gets or sets the rotation origin.
        /// </summary>
        public Vector2 Origin { get; set; }

        /// <summary>
        /// Loads an AnimatableSprite from a config Xml node.
        /// </summary>
        /// <param name="node">The node to load.</param>
        public void Load(XElement node)
        {
            // Parsing happens in SpriteConfig; this overload always passes a SpriteConfig on.
            SpriteConfig config = new SpriteConfig(node);

            this.Load(config);
        }

        /// <summary>
        /// Loads an AnimatableSprite from a config.
        /// </summary>
        /// <param name="config">The config containing the node.</param>
        public void Load(Animatable2DConfig config)
        {
            // The cast throws InvalidCastException unless config is a SpriteConfig, although the
            // parameter accepts any Animatable2DConfig.
            SpriteConfig spriteConfig = (SpriteConfig)config;

            this.TextureID = spriteConfig.TextureID;
            this.Origin = spriteConfig.Origin;

            // Load all the base data needed for animatables.
            AnimationLoader.LoadAnimatableAttributes(this, config);

            // Null means no animations; texture, origin and base attributes are still applied.
            if (spriteConfig.AnimationConfigs != null)
            {
                for (int i = 0; i < spriteConfig.AnimationConfigs.Length; ++i)
                {
                    IAnimation animation = AnimationLoader.CreateIAnimation(spriteConfig.AnimationConfigs[i]);

                    // A zero end time is only logged; the animation is still queued, in the order
                    // the configs appear.
                    if (animation.EndTimeMS == 0)
                    {
                        Logs.Sprite.Critical("Loading an animation for a sprite that has a 0 end time!");
                    }

                    // Add the animation.
                    this.EnqueueAnimation(animation);
                }
            }
        }
    }
}
