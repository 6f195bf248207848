/*
 * Reads one sprite's settings from XML: the base attributes, the required texID, an origin, and
 * one AnimationConfig for each Animation element below the node, built by AnimationLoader.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using SelbeVan.Common;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    public class SpriteConfig : Animatable2DConfig
    {
        public SpriteConfig(XElement node)
        {
            this.LoadFromXml(node);
        }

        public string TextureID
        {
            get;
            private set;
        }

        public Vector2 Origin
        {
            get;
            private set;
        }

        public AnimationConfig[] AnimationConfigs
        {
            get;
            private set;
        }

        public override void LoadFromXml(XElement node)
        {
            base.LoadFromXml(node);

            this.TextureID = XmlHelpers.GetRequiredStringAttribute(node, "texID");
            this.Origin = XnaHelpers.GetVector2Attribute(node, "origin");

            // Animation elements at any depth are counted. With none found, AnimationConfigs stays
            // null. An animation that throws is logged and its slot stays null, so the array can
            // contain nulls.
            IEnumerable<XElement> animationElems = node.Descendants("Animation");
            if (animationElems.Count() > 0)
            {
                this.AnimationConfigs = new AnimationConfig[animationElems.Count()];

                for (int i = 0; i < animationElems.Count(); ++i)
                {
                    try
                    {
                        XElement animationNode = animationElems.ElementAt(i);
                        AnimationConfig animationConfig = AnimationLoader.LoadAnimationConfig(animationNode);
                        this.AnimationConfigs[i] = animationConfig;
                    }
                    catch (Exception e)
                    {
                        Logs.Sprite.Exception(e, "Error loading sprite config.");
                    }
                }
            }
        }
    }
}
