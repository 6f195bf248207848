/*
 * Caches objects built from XML under lowercased resource IDs. Converters must be registered for
 * each element name before loading. ConvertNode picks a converter by the element's local name, and
 * LoadResourceFromXml stores its result once per ID. LoadResourcesFromFile sends each top-level
 * element of a file through that path, and GetResource casts a cached object back to the requested
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System;

using SelbeVan.Common;

namespace SelbeVan.Common
{
    /// <summary>
    /// Summary
    /// 
    /// When we load resources we look in the resID attribute
    /// </summary>
    public class ResourceManager
    {
        #region Members

        #region Private Properties

        private Dictionary<string, TypeConverter> m_Converters;
        /// <summary>
        /// Keys are always lowercase, so every lookup must lowercase its ID first.
        /// </summary>
        private Dictionary<string, object> m_CachedObjects;

        #endregion

        #region Private Methods

        #region Event Handlers

        #endregion

        #endregion

        #endregion

        #region Constructors

        public ResourceManager()
        {
            this.m_CachedObjects = new Dictionary<string, object>();
            this.m_Converters = new Dictionary<string, TypeConverter>();
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Elements without a resID attribute are skipped silently instead of being converted.
        /// </summary>
        public void LoadResourceFromXml( XElement node )
        {
            var attrResID = node.Attribute("resID");

            if (attrResID != null)
            {
                string resID = attrResID.Value;

                this.LoadResourceFromXml(resID, node);
            }
        }

        public void LoadResourceFromXml( string resID, XElement node )
        {
            if (String.IsNullOrEmpty(resID))
                throw new ArgumentNullException("resID cannot be null or empty!");

            // Lowercasing makes IDs case-insensitive: "Hero" and "HERO" both store and find
            // "hero".
            resID = resID.ToLower();

            if (!this.m_CachedObjects.ContainsKey(resID))
            {
                // Conversion runs before the add, so a converter that throws leaves nothing cached
                // under this ID.
                object result = ConvertNode(node);
                this.m_CachedObjects.Add(resID, result);
            }
            else
            {
                throw new ArgumentException(String.Format("We already contain a resource with the ID: {0}", resID));
            }
        }

        public T GetResource<T>( string resID )
        {
            // A null resID throws at ToLower, and an unknown ID returns default(T), for example
            // null for a class or 0 for int.
            resID = resID.ToLower();

            if (this.m_CachedObjects.Keys.Contains(resID))
                return (T)this.m_CachedObjects[resID];
            else
                return default(T);
        }

        public bool ContainsResource( string resID )
        {
            resID = resID.ToLower();
            return this.m_CachedObjects.ContainsKey(resID);
        }

        public void LoadResourcesFromFile( string xmlDocName )
        {
            XDocument doc = XDocument.Load(xmlDocName);

            var elements = from e in doc.Root.Elements()
                           select e;

            foreach (XElement e in elements)
            {
                // A duplicate ID or an unknown element name throws here, which stops the loop with
                // the earlier resources already cached.
                LoadResourceFromXml(e);
            }
        }

        #endregion

        #region Protected Methods

        #endregion

        #region Private Methods

        #region Event Handlers

        #endregion

        #endregion

        #endregion

        #region Converters

        public void AddConverter( string elementName, TypeConverter converter )
        {
            if (this.m_Converters.ContainsKey(elementName))
                throw new ArgumentException(String.Format("We can't add a converter for node type {0}, we already have one!", elementName));

            this.m_Converters.Add(elementName, converter);
        }

        public void RemoveConverter( string elementName )
        {
            if (this.m_Converters.ContainsKey(elementName))
                this.m_Converters.Remove(elementName);
        }

        public object ConvertNode( XElement node )
        {
            // LocalName drops the XML namespace, so elements with the same local name in different
            // namespaces share one converter.
            string nodeType = node.Name.LocalName;

            if (this.m_Converters.ContainsKey(nodeType))
            {
                return this.m_Converters[nodeType](node);
            }
            else
            {
                throw new ArgumentException(String.Format("Don't know how to load type {0} from XML", nodeType));
            }
        }

        #endregion
    }
}
