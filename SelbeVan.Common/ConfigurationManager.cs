/*
 * Keeps XML elements in a map by resource id, with keys lowercased on both add and lookup, so
 * GetResource("Foo") finds an element stored as "foo" and returns null for an unknown id.
 * LoadResourcesFromFile registers each direct child of the root that carries a resID attribute. It
 * then loads each ConfigFile child's named file recursively into the same map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SelbeVan.Common
{
    public class ConfigurationManager
    {
        private Dictionary<String, XElement> m_Nodes;

        public ConfigurationManager()
        {
            m_Nodes = new Dictionary<string, XElement>();
        }

        public void AddResource(string key, XElement node)
        {
            // Dictionary.Add throws on a repeated key, so two resIDs that differ only in case, in
            // any loaded file, make the load fail.
            m_Nodes.Add(key.ToLower(), node);
        }

        public XElement GetResource(string key)
        {
            key = key.ToLower();
            if (m_Nodes.Keys.Contains(key))
                return m_Nodes[key];
            else
                return null;
        }

        public void LoadResourcesFromFile(string xmlDocName)
        {
            XDocument doc = XDocument.Load(xmlDocName);
            
            // First look for the resources at this level
            foreach(XElement element in doc.Root.Elements())
            {
                XAttribute attr = element.Attribute("resID");
                if (attr != null)
                    AddResource(attr.Value, element);
            }

            // Now look for other config files, and recursively call this function
            foreach (XElement element in doc.Root.Elements("ConfigFile"))
            {
                // A ConfigFile element that also carries resID was already registered by the loop
                // above; its name goes to XDocument.Load unchanged.
                XAttribute attr = element.Attribute("name");
                if (attr != null)
                    LoadResourcesFromFile(attr.Value);
            }
        }
    }
}
