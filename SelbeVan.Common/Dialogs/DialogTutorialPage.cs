/*
 * Dialog page that holds a title and a message, set either through the constructor or from a
 * tutorial page XML element. LoadFromXML takes the title attribute and the Text element, trims
 * both, and turns any lookup failure into an ArgumentException that carries the element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace SelbeVan.Common.Dialogs
{
    /// <summary>
    /// Shows a Title and then below that a piece of text.
    /// </summary>
    public class DialogTutorialPage : DialogPage
    {
        public string Title { get; private set; }
        public string Message { get; private set; }

        public DialogTutorialPage() : this(string.Empty, string.Empty)
        {}
        public DialogTutorialPage(string title, string message)
        {
            this.Title = title;
            this.Message = message;
        }

        public override void LoadFromXML(XElement node)
        {
            try
            {
                XAttribute title = node.Attribute(Constants.XML.DiagTitleAttr);
                // Single throws when there are zero Text descendants, or more than one at any
                // depth.
                XElement txt = node.Descendants(Constants.XML.DiagTextElem).Single();

                // A missing title attribute throws here, before Title or Message is changed.
                this.Title = title.Value.Trim();
                this.Message = txt.Value.Trim();
            }
            catch (Exception e)
            {
                throw new ArgumentException(String.Format("tutorial page element found without a title or one Text: {0}", node), e);
            }
        }

        public override string ToString()
        {
            return string.Format("Title: {0}\nText: {1}\n", this.Title, this.Message);
        }
    }
}
