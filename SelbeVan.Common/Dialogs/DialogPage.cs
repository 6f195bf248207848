/*
 * Declares an abstract page that sets itself up from an XML element, plus a menu page whose
 * loading does nothing.
 */
using System.Xml.Linq;

namespace SelbeVan.Common.Dialogs
{
    public abstract class DialogPage
    {
        public abstract void LoadFromXML(XElement node);
    }

    public class DialogMenuPage : DialogPage
    {

        public override void LoadFromXML(XElement node)
        {
        }
    }
}
