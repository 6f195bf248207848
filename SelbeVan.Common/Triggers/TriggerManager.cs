/*
 * Builds trigger actions from XML element names. GetTriggerAction maps the exact, case-sensitive
 * names If and TestPrint to new action instances. GetAndInitTriggerActionFromXML also lets the
 * action read its element, and returns null for a null node or an unknown name. IfTriggerAction
 * calls back into it for each child, which gives recursive parsing of nested elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SelbeVan.Common.Triggers
{
    public class TriggerManager
    {
        private Dictionary<string, Trigger> m_QueryResultTriggers;
        private Dictionary<string, Trigger> m_StatItemTriggers;

        public static TriggerAction GetTriggerAction(string ElementType)
        {
            if (ElementType.Equals("If"))
                return new IfTriggerAction();
            if (ElementType.Equals("TestPrint"))
                return new TestTriggerAction();
            return null;
        }
         

        public static TriggerAction GetAndInitTriggerActionFromXML(XElement node)
        {
            if (node != null)
            {
                TriggerAction tAction = GetTriggerAction(node.Name.LocalName);
                if (tAction != null)
                    tAction.InitializeFromXML(node);
                return tAction;
            }
            return null;
        }
        
        
    }
}
