using System.Xml.Linq;

namespace Pelrabex.Dialogs
{
    /// <summary>
    /// represents a single page of dialog for a dialog object.
    /// </summary>
    public abstract class DialogPage
    {
        /// <summary>
        /// loads this page from previously loaded xml data.
        /// </summary>
        /// <param name="node"></param>
        public abstract void LoadFromXML( XElement node );
    }
}
