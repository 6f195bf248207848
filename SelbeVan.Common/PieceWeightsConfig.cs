using System.Collections.Generic;
using System.Xml.Linq;

namespace SelbeVan.Common
{
    /// <summary>
    /// Into only to hold values from XDocument -> Variable.
    /// We're never really running any of these things unless it is instantiated from a level XML.
    /// </summary>
    public class PieceWeightsConfig
    {
        /// <summary>
        /// Holds a pair for each possible weight with a string, string format.
        /// Should be used to configure a set of WeightsDictionaries.
        /// </summary>
        public class WeightStrings
        {
            /// <summary>
            /// Both values are kept as raw strings; parsing them is left to whoever consumes
            /// WeightStrs.
            /// </summary>
            public string WeightName;
            public string WeightAmount;
            public WeightStrings(string name, string amount)
            {
                WeightName = name;
                WeightAmount = amount;
            }
        }
        
        public List<WeightStrings> WeightStrs;

        public PieceWeightsConfig()
        {
            WeightStrs = new List<WeightStrings>();
        }

        /// <summary>
        /// Reads only direct child Weight elements; key and weight attributes are both required.
        /// Entries are appended, so loading twice duplicates them, and repeated keys are kept in
        /// order.
        /// </summary>
        public void LoadFromXML(XElement node)
        {
            IEnumerable<XElement> weights = node.Elements(Constants.XML.WeightElem);

            foreach (XElement weight in weights)
            {
                string key = XmlHelpers.GetRequiredStringAttribute(weight, Constants.XML.WeightKey);
                string weightVal = XmlHelpers.GetRequiredStringAttribute(weight, Constants.XML.WeightAttr);

                WeightStrs.Add(new WeightStrings(key, weightVal));
            }
        }
    }
}
