/*
 * Represents a tutorial dialog page with a title and a message. These are set either through the
 * constructor or from an XML element, where the title attribute and the single Text descendant are
 * trimmed into the two properties.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Pelrabex.Dialogs
{
	public class DialogTutorialPage : DialogPage
	{
		public DialogTutorialPage() : this(string.Empty, string.Empty)
		{}

        public DialogTutorialPage(string title, string message)
        {
            this.Title = title;
            this.Message = message;
        }

		public string Title
		{
			get; private set;
		}
		
		public string Message
		{
			get; private set;
		}

        public override void LoadFromXML(XElement node)
        {
            // Any failure is rethrown as an ArgumentException that holds the element's markup and
            // the original exception. A missing title attribute gives a null reference, and zero
            // or several Text descendants make Single throw.
            try
            {
                XAttribute nameAtt = node.Attribute("title");
                XElement textNode = node.Descendants("Text").Single();
                Title = nameAtt.Value.Trim();
                Message = textNode.Value.Trim();
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format("tutorial page element found without a title or one Text: {0}", node.ToString()), e);
            }
        }

		public override string ToString()
		{
			return string.Format("Title: {0}\nText: {1}\n", Title, Message);
		}
	}
}
