using System.Xml.Linq;

namespace Pelrabex.Dialogs
{
    /// <summary>
    /// defines a dialog page for menu usage..
    /// </summary>
    public class DialogMenuPage : DialogPage
    {
        /// <summary>
        /// loads this page of the menu from previously loaded xml data.
        /// </summary>
        /// <param name="node"></param>
        public override void LoadFromXML( XElement node )
        {
        }
    }
}
