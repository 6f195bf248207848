/*
 * Reads a layered sprite's settings from XML: the base attributes, an origin, and one SpriteConfig
 * for each Sprite element below the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SelbeVan.Common;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    public class LayeredSpriteConfig : Animatable2DConfig
    {
        public LayeredSpriteConfig(XElement node)
        {
            this.LoadFromXml(node);
        }

        public SpriteConfig[] SpriteLayerConfigs
        {
            get;
            private set;
        }

        public Vector2 Origin
        {
            get;
            private set;
        }

        public override void LoadFromXml(System.Xml.Linq.XElement node)
        {
            base.LoadFromXml(node);
            this.Origin = XnaHelpers.GetVector2Attribute(node, "origin");

            // Descendants finds Sprite elements at every depth, not only direct children. With
            // none found, SpriteLayerConfigs stays null. A layer that fails to load is logged and
            // leaves a null slot at its index.
            IEnumerable<XElement> spriteLayerElems = node.Descendants("Sprite");
            if (spriteLayerElems.Count() > 0)
            {
                this.SpriteLayerConfigs = new SpriteConfig[spriteLayerElems.Count()];

                for (int i = 0; i < spriteLayerElems.Count(); ++i)
                {
                    try
                    {
                        XElement spriteLayerNode = spriteLayerElems.ElementAt(i);
                        SpriteConfig spriteLayerConfig = new SpriteConfig(spriteLayerNode);
                        this.SpriteLayerConfigs[i] = spriteLayerConfig;
                    }
                    catch (Exception e)
                    {
                        Logs.Sprite.Exception(e, "Error loading sprite layer for layered sprite.");
                    }
                }
            }
        }
    }
}
