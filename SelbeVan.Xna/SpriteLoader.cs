namespace SelbeVan.Xna
{
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Class for loading various methods of an XML node and returning the appropriate type of sprite.
    /// </summary>
    public class SpriteLoader
    {
        /// <summary>
        /// Create an ISprite from an XML element.
        /// </summary>
        /// <param name="node">The XML node to create the sprite from.</param>
        /// <returns>The created ISprite.</returns>
        public static ISprite CreateSprite(XElement node)
        {
            ISprite sprite;
            string nodeName = node.Name.LocalName;
            // The local name is matched exactly and case-sensitively, ignoring the namespace. Any
            // other name throws ArgumentException.
            if (nodeName.Equals("LayeredSprite"))
            {
                sprite = new LayeredSprite();
                sprite.Load(node);
            }
            else if (nodeName.Equals("Sprite"))
            {
                sprite = new SimpleSprite();
                sprite.Load(node);
            }
            else
            {
                throw new ArgumentException("Unknown sprite type attempting to be loaded.");
            }

            return sprite;
        }

        /// <summary>
        /// Create an ISprite from an Animatable2DConfig defined in a previously loaded XML.
        /// </summary>
        /// <param name="resourceName">The name of the config to load the sprite from.</param>
        /// <returns>The created ISprite.</returns>
        public static ISprite CreateSprite(string resourceName)
        {
            // The resource must be registered as an Animatable2DConfig; a new sprite is built on
            // every call.
            return SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(resourceName));
        }

        /// <summary>
        /// Create an ISprite from an Animatable2DConfig defined in a previously loaded XML.
        /// </summary>
        /// <param name="config">The config to load the sprite from.</param>
        /// <returns>The created ISprite.</returns>
        public static ISprite CreateSprite(Animatable2DConfig config)
        {
            ISprite sprite;
            // LayeredSpriteConfig is tested first. If it derives from SpriteConfig, swapping the
            // order would send layered configs down the simple-sprite path.
            if (config is LayeredSpriteConfig)
            {
                sprite = new LayeredSprite();
                sprite.Load(config);
            }
            else if (config is SpriteConfig)
            {
                sprite = new SimpleSprite();
                sprite.Load(config);
            }
            else
            {
                throw new ArgumentException("Unknown sprite type attempting to be loaded.");
            }

            return sprite;
        }

        /// <summary>
        /// Loads an Animatable2DConfig from an XML node (these are now typically defined in XMLs).
        /// </summary>
        /// <param name="node">The XML node to create the sprite config from.</param>
        /// <returns>The created sprite config.</returns>
        public static Animatable2DConfig LoadConfig(XElement node)
        {
            Animatable2DConfig config;
            string nodeName = node.Name.LocalName;
            // Uses the same name rules as CreateSprite(XElement), but builds only the config, not
            // a sprite.
            if (nodeName.Equals("LayeredSprite"))
            {
                config = new LayeredSpriteConfig(node);
            }
            else if (nodeName.Equals("Sprite"))
            {
                config = new SpriteConfig(node);
            }
            else
            {
                throw new ArgumentException("Unknown sprite config type attempting to be loaded.");
            }

            return config;
        }
    }
}
