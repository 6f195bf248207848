using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using SelbeVan.Common;


namespace SelbeVan.Xna
{
    /// <summary>
    /// Defines a config for the InfoDialog.
    /// </summary>
    public class InfoDialogControlConfig : DialogControlConfig
    {
        /// <summary>
        /// The lines to display.
        /// </summary>
        public List<string> Lines { get; private set; }

        /// <summary>
        /// Creates a new InfoDialogControlConfig.
        /// </summary>
        /// <param name="node">Loads it from an Xml node.</param>
        public InfoDialogControlConfig(XElement node) : base(node)
        {
        }

        /// <summary>
        /// Loads a config from an Xml node.
        /// </summary>
        /// <param name="node">The Xml node to load from.</param>
        public override void LoadFromXml(XElement node)
        {
            // Always call the base!
            base.LoadFromXml(node);

            // Create a new list.
            this.Lines = new List<string>();

            // Get the lines element.
            XElement linesElem = node.Descendants("Lines").Single();

            // Loop through all the lines.
            foreach (XElement lineElem in linesElem.Descendants("l"))
            {
                // Lines is rebuilt on every load. Single() above throws unless exactly one Lines
                // element exists at any depth. Each l element, nested at any depth, adds its full
                // text in document order; an empty one adds an empty string.
                this.Lines.Add(lineElem.Value);
            }
        }
    }
}
