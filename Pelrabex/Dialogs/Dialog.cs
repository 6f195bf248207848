using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace Pelrabex.Dialogs
{
    public class Dialog
    {
        /// <summary>
        /// initializes a new intance of the Dialog class.
        /// </summary>
        public Dialog()
        {
            // Starts empty. LoadFromXML only appends, so loading twice accumulates pages.
            DialogPages = new List<DialogPage>();
        }
        
        /// <summary>
        /// Currently canned data representing the dialog flow.
        /// </summary>
        public List<DialogPage> DialogPages { get; protected set; }

        /// <summary>
        /// Loads a dialog object from a valid XElement.
        /// </summary>
        /// <param name="diagElement"></param>
        public void LoadFromXML( XElement diagElement )
        {
            // load all the dialog pages from the xml.
            foreach( XElement dialogPage in diagElement.Descendants( "DialogPage" ) )
            {
                // get the type of dialog page.
                XAttribute pageType = dialogPage.Attribute( "type" );
                // Descendants finds DialogPage elements at any depth, in document order. A page
                // without a type throws, and pages added before it stay in DialogPages.
                if( pageType != null )
                {
                    // The comparisons below are ordinal and case-sensitive, so a value such as
                    // "Tutorial" is rejected as unknown.
                    string sPageType = pageType.Value;
                    DialogPage currentPage;

                    // find the type of page, and create it.
                    if( sPageType.Equals( "tutorial" ) )
                    {
                        currentPage = new DialogTutorialPage();
                        currentPage.LoadFromXML( dialogPage );
                    }
                    else if( sPageType.Equals( "statistic" ) )
                    {
                        currentPage = new DialogStatisticsPage();
                        currentPage.LoadFromXML( dialogPage );
                    }
                    else if( sPageType.Equals( "menu" ) )
                    {
                        currentPage = new DialogMenuPage();
                        currentPage.LoadFromXML( dialogPage );
                    }
                    else
                        throw new ArgumentException( string.Format( "Unknown Dialog page type found: {0}", sPageType ) );

                    // add this page to our dialog.
                    DialogPages.Add( currentPage );
                }
                else  // no type
                    throw new ArgumentException( string.Format( "dialog page element found that has no type: {0}", dialogPage.ToString() ) );
            }
        }

        /// <summary>
        /// returns a string containing all the information about this dialog.
        /// </summary>
        public override string ToString()
        {
            // An empty dialog returns a fixed message instead of an empty string.
            if( DialogPages.Count == 0 )
                return "Dialog has no pages.";
            else
            {
                StringBuilder sb = new StringBuilder();

                for( int i = 0; i < DialogPages.Count; i++ )
                    sb.AppendFormat( "Page {0}:\n{1}\n", i, DialogPages[i].ToString() );

                return sb.ToString();
            }
        }
    }
}
