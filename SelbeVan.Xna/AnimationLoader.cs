namespace SelbeVan.Xna
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using SelbeVan.Common;

    /// <summary>
    /// Helper class for generating Animations.
    /// This class is in charge of Parsing XML and extracting the attributes
    /// of an animation and returning the correct animation given those attributes.
    ///
    /// Use <see cref="SelbeVan.Xna.AnimationConfig">AnimationConfig</see> as the intermediate object
    /// to store common data between <see cref="SelbeVan.Xna.FrameAnimationConfig">FrameAnimationConfig</see>,
    /// <see cref="SelbeVan.Xna.Animation">Animation</see>, and <see cref="SelbeVan.Xna.AnimationConfig">
    /// AnimationConfig</see>.
    /// </summary>
    public class AnimationLoader
    {
        /// <summary>
        /// Create an IAnimation of the appropriate type from an XElement.
        /// Supported types are: Vector2Animation, FloatAnimation, FrameAnimation, etc...
        /// </summary>
        /// <param name="element">The XML element to create the animation from.</param>
        /// <returns>A valid IAnimation depending on the passed in attributes.</returns>
        public static IAnimation LoadAnimation(XElement element)
        {
            // Parses the element and builds from it in one step; each call returns a new animation
            // built from a newly parsed config.
            AnimationConfig config = LoadAnimationConfig(element);
            return CreateIAnimation(config);
        }

        /// <summary>
        /// Load an animation from an XML element (typically defined in an XNB).
        /// </summary>
        /// <param name="node">The XML node to load the animation from.</param>
        /// <returns>A valid AnimationConfig depending on the passed in attributes.</returns>
        public static AnimationConfig LoadAnimationConfig(XElement node)
        {
            // A Frame element anywhere below the node, not only a direct child, makes this a
            // FrameAnimationConfig. CreateIAnimation casts to that type for the Frame target, so a
            // Frame-targeted node without Frame descendants fails there.
            AnimationConfig animationConfig;

            // Create the correct animation config depending on what type of animation it is.
            if (node.Descendants("Frame").Count() > 0)
            {
                // Create frame animation.
                animationConfig = new FrameAnimationConfig();
            }
            else
            {
                // Basic data type animation.
                animationConfig = new AnimationConfig();
            }

            // Logs the whole element with all its descendants before parsing, so the source XML is
            // already in the asset log if parsing then fails.
            Logs.Assets.Info("Loading Animation Config for: \n{0}\n\n", node);

            animationConfig.LoadFromXML(node);

            return animationConfig;
        }

        /// <summary>
        /// Create an instance of IAnimatable from an AnimationConfig and from the resourceName of an AnimationConfig.
        /// </summary>
        /// <param name="resourceName">Resource name to find the animationConfig.</param>
        /// <returns>Newly created animation which is set up with the properties defined in the XML.</returns>
        public static IAnimation CreateIAnimation(string resourceName)
        {
            // The resource must already be registered as an AnimationConfig under this name; the
            // config is shared, but each call builds a new animation from it.
            return CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>(resourceName));
        }

        /// <summary>
        /// Create an instance of IAnimatable from an AnimationConfig.
        /// </summary>
        /// <param name="config">Configuration loaded previously from XML.</param>
        /// <returns>Newly created animation which is set up with the properties defined in the Config</returns>
        public static IAnimation CreateIAnimation(AnimationConfig config)
        {
            // Start and end value strings are parsed here on every creation, not when the config
            // is loaded, so malformed values are first met here. StartTime is passed as is, while
            // EndTime and NumRepeats are parsed as int tokens.
            switch (config.PropertyTarget)
            {
                // Position and Scale both build a Vector2Animation from identical inputs; only the
                // AnimPropertyEnum tag differs, and that tag is what the animation reports as its
                // PropertyType.
                case AnimPropertyEnum.Position:
                    // Setup position of the animation.
                    Vector2Animation vectorAnim = new Vector2Animation(
                            XnaHelpers.GetVector2FromString(config.StartValue),
                            XnaHelpers.GetVector2FromString(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Position,
                            config.UpdateType);

                    return vectorAnim;

                case AnimPropertyEnum.Rotation:
                    // Setup floatAnim
                    FloatAnimation rotationAnim = new FloatAnimation(
                            XmlHelpers.ParseFloatToken(config.StartValue),
                            XmlHelpers.ParseFloatToken(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Rotation,
                            config.UpdateType);

                    return rotationAnim;

                // Same constructor and arguments as Position; only the property tag differs.
                case AnimPropertyEnum.Scale:
                    // Setup scale vector2Anim
                    Vector2Animation scaleAnim = new Vector2Animation(
                            XnaHelpers.GetVector2FromString(config.StartValue),
                            XnaHelpers.GetVector2FromString(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Scale,
                            config.UpdateType);

                    return scaleAnim;

                // Opacity values are parsed as bytes, so start and end are limited to 0–255.
                case AnimPropertyEnum.Opacity:
                    // Setup opacity bytAnim
                    ByteAnimation opacityAnim = new ByteAnimation(
                            XmlHelpers.ParseByteToken(config.StartValue),
                            XmlHelpers.ParseByteToken(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Opacity,
                            config.UpdateType);

                    return opacityAnim;

                case AnimPropertyEnum.Color:
                    // Setup color colorAnim
                    ColorAnimation colorAnim = new ColorAnimation(
                            XnaHelpers.GetColorFromString(config.StartValue),
                            XnaHelpers.GetColorFromString(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Color,
                            config.UpdateType);

                    return colorAnim;

                case AnimPropertyEnum.UVCoords:
                    // Setup UVCoords rectAnim
                    RectangleAnimation uvAnim = new RectangleAnimation(
                            XnaHelpers.GetRectangleFromString(config.StartValue),
                            XnaHelpers.GetRectangleFromString(config.EndValue),
                            config.StartTime,
                            XmlHelpers.ParseIntToken(config.EndTime),
                            config.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.UVCoords,
                            config.UpdateType);

                    return uvAnim;

                // The explicit cast throws InvalidCastException unless LoadAnimationConfig found
                // Frame elements when it created this config.
                case AnimPropertyEnum.Frame:
                    // Setup frame frameAnim
                    FrameAnimationConfig frameConfig = (FrameAnimationConfig)config;
                    FrameAnimation frameAnim = new FrameAnimation(
                            frameConfig.Frames,
                            frameConfig.StartTime,
                            XmlHelpers.ParseIntToken(frameConfig.EndTime),
                            frameConfig.PlayType,
                            XmlHelpers.ParseIntToken(config.NumRepeats),
                            AnimPropertyEnum.Frame,
                            config.UpdateType);

                    return frameAnim;
            }

            // Every case above returns, so this is reached only for a PropertyTarget value with no
            // case.
            throw new System.ArgumentException("Unknown anim property type for animation loading!");
        }

        /// <summary>
        /// Loads an animatable's attributes from an animation's xml node (i.e. position, scale, rotation, color,
        /// opacity).
        /// </summary>
        /// <param name="animatable">The animatable to load.</param>
        /// <param name="node">The xml node to get the animatable's data from, typically an animation's xml
        /// node.</param>
        public static void LoadAnimatableAttributes(IAnimatable2d animatable, XElement node)
        {
            // Position and rotation get no explicit default here. Scale, colour and opacity
            // default to one, white and 255, so an element without attributes still draws at
            // normal size, untinted and fully opaque.
            animatable.Position = XnaHelpers.GetVector2Attribute(node, "position");
            animatable.Scale = XnaHelpers.GetVector2Attribute(node, "scale", Vector2.One);
            animatable.Rotation = XmlHelpers.GetFloatAttribute(node, "rotation");
            animatable.Color = XnaHelpers.GetColorAttribute(node, "color", Color.White);
            animatable.Opacity = XmlHelpers.GetByteAttribute(node, "opacity", 255);
        }

        /// <summary>
        /// Loads an animatable's attributes from a the animation's AnimationConfig (i.e. position, scale, rotation,
        /// color, opacity).
        /// </summary>
        /// <param name="animatable">The animatable to load.</param>
        /// <param name="config">The Animatable2DConfig to get the animatable's data from.</param>
        public static void LoadAnimatableAttributes(IAnimatable2d animatable, Animatable2DConfig config)
        {
            // Copies the config values as they are, with none of the defaults the XML overload
            // applies.
            animatable.Position = config.Position;
            animatable.Scale = config.Scale;
            animatable.Rotation = config.Rotation;
            animatable.Color = config.Color;
            animatable.Opacity = config.Opacity;
        }

        /// <summary>
        /// Loads an array of Frame objects from a FrameAnimation's xml node.
        /// </summary>
        /// <param name="frameAnimationNode">The FrameAnimation xml node with the Frame definitions inside.</param>
        /// <returns>An array of the Frame objects created (or loaded in from XNBs).</returns>
        public static Frame[] LoadFrames(XElement frameAnimationNode)
        {
            // No Frame elements gives an empty array.
            List<Frame> frames = new List<Frame>();
            // Descendants, so Frame elements at any depth are taken, in document order.
            IEnumerable<XElement> frameElements = frameAnimationNode.Descendants("Frame");
            int totalLengthMS = 0;

            foreach (XElement frameNode in frameElements)
            {
                Rectangle requiredRectangleAttribute = XnaHelpers.GetRequiredRectangleAttribute(frameNode, "uvCoords");
                int lengthMS = XmlHelpers.GetIntAttribute(frameNode, "lengthMS");
                // Each Frame gets the running total up to and including itself, i.e. its end time.
                // Lengths 100, 50 and 200 give 100, 150 and 350.
                totalLengthMS += lengthMS;
                Frame frame = new Frame(requiredRectangleAttribute, lengthMS, totalLengthMS);
                frames.Add(frame);
            }

            return frames.ToArray();
        }
    }
}
