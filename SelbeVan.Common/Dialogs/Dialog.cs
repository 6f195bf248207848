/*
 * Builds an ordered list of dialog pages from XML. The type attribute of each DialogPage element
 * picks a tutorial, statistic or menu page class, that page reads its own element, and the page is
 * appended to the list. ToString renders the pages in list order. Pages pile up across LoadFromXML
 * calls, since nothing clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SelbeVan.Common.Dialogs
{
    public class Dialog
    {
        #region Members

        #region Public Properties

        /// <summary>
        /// Filled in document order by LoadFromXML; subclasses may replace the list through the
        /// protected setter.
        /// </summary>
        public List<DialogPage> DialogPages { get; protected set; }

        #endregion

        #endregion

        #region Constructors

        public Dialog()
        {
            this.DialogPages = new List<DialogPage>();
        }

        #endregion

        #region Methods

        #region Public Methods

        public void LoadFromXML( XElement diagElement ) 
        {
            // Descendants searches at every depth, so DialogPage elements nested under other
            // elements are picked up too, in document order.
            var pageNodes = from elems in diagElement.Descendants("DialogPage")
                            select elems;

            DialogPage page;
            XAttribute attrType;
            string type;

            foreach (var pageNode in pageNodes)
            {
                attrType = pageNode.Attribute( "type" );
                if ( attrType != null)
                {
                    type = attrType.Value;

                    // Matching is exact and case-sensitive, so a type of "Menu" falls through to
                    // the unknown-type exception.
                    if ( type.Equals("tutorial") )
                    {
                        page = new DialogTutorialPage();
                        page.LoadFromXML(pageNode);
                    }
                    else if ( type.Equals("statistic") )
                    {
                        page = new DialogStatisticsPage();
                        page.LoadFromXML(pageNode);
                    }
                    else if ( type.Equals("menu") )
                    {
                        page = new DialogMenuPage();
                        page.LoadFromXML(pageNode);
                    }
                    else
                    {
                        // Throwing here leaves the pages read before this element in DialogPages.
                        throw new ArgumentException(String.Format("Unknown Dialog page type found: {0}", type) );
                    }

                    this.DialogPages.Add(page);
                }
                else
                    throw new ArgumentException(String.Format("dialog page element found that has no type: {0}", pageNode.ToString()));
            }
        }

        public override string ToString()
        {
            if (this.DialogPages.Count == 0)
            {
                return "Dialog has no pages.";
            }

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < this.DialogPages.Count; ++i)
            {
                // Indices start at zero, so two pages give "Page 0:" then "Page 1:", each followed
                // by that page's own text.
                sb.AppendFormat("Page {0}:\n{1}\n", i, this.DialogPages[i].ToString());
            }

            return sb.ToString();

        }

        #endregion

        #region Protected Methods

        #endregion

        #region Private Methods

        #region Event Handlers

        #endregion

        #endregion

        #endregion
    }
}
