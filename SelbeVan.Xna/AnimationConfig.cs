/*
 * Holds one animation's settings, read by LoadFromXML from the attributes of an XML element: the
 * target property, start and end values, timing, repeat count, play type and update type. End
 * time, repeat count and both values are kept as strings and are not parsed here. LoadFromXML is
 * virtual, and FrameAnimationConfig calls it before it reads frames.
 */
using System;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public class AnimationConfig
    {
        public AnimPropertyEnum PropertyTarget
        {
            get;
            private set;
        }

        public int StartTime
        {
            get;
            private set;
        }

        public string NumRepeats
        {
            get;
            private set;
        }

        public string EndTime
        {
            get;
            private set;
        }

        public AnimPlayEnum PlayType
        {
            get;
            private set;
        }

        public string StartValue
        {
            get;
            private set;
        }

        public string EndValue
        {
            get;
            private set;
        }

        public AnimPropertyUpdateTypeEnum UpdateType
        {
            get;
            private set;
        }

        public virtual void LoadFromXML(XElement node)
        {
            // A missing endTime becomes "1000". A value of "0" is logged as critical but is still
            // stored.
            this.EndTime = XmlHelpers.GetStringAttribute(node, "endTime", "1000");
            if (this.EndTime == "0")
            {
                Logs.Sprite.Critical("sprite config {0} has 0 end time!", node);
            }

            // A missing propertyType throws ArgumentException. EndTime has already been set by
            // then, and nothing after this point is read.
            XAttribute attr = node.Attribute("propertyType");
            if (attr == null)
            {
                throw new ArgumentException("propertyTarget is not set on Animation XML element");
            }

            this.PropertyTarget = XnaHelpers.GetAnimPropertyEnumFromString(attr.Value);
            this.StartValue = XmlHelpers.GetRequiredStringAttribute(node, "startVal");
            this.EndValue = XmlHelpers.GetRequiredStringAttribute(node, "endVal");
            this.StartTime = XmlHelpers.GetIntAttribute(node, "startTime");
            // numRepeats defaults to "-1" when the attribute is absent.
            this.NumRepeats = XmlHelpers.GetStringAttribute(node, "numRepeats", "-1");

            // Once is set first, so a missing playType keeps it. A playType that fails to parse is
            // logged, not rethrown, and also keeps Once.
            this.PlayType = AnimPlayEnum.Once;

            XAttribute animPlayAttr = node.Attribute("playType");
            if (animPlayAttr != null)
            {
                try
                {
                    this.PlayType = XnaHelpers.GetAnimPlayEnumFromString(animPlayAttr.Value);
                }
                catch (Exception e)
                {
                    Logs.Anim.Exception(e, "Exception while parsing animation play type in animation.");
                }
            }

            string val = XmlHelpers.GetStringAttribute(node, "updateType", AnimPropertyUpdateTypeEnum.Absolute.ToString());
            // The parse ignores case, so "absolute" matches Absolute. An unknown name makes
            // Enum.Parse throw ArgumentException, which nothing here catches.
            this.UpdateType = (AnimPropertyUpdateTypeEnum)Enum.Parse(typeof(AnimPropertyUpdateTypeEnum), val, true);
        }
    }
}
