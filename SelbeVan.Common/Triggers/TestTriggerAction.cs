/*
 * Trigger action, named by the TestPrint constant, that loads a message from the msg attribute and
 * uses NoMessage when the attribute is absent.
 */
using System.Xml.Linq;
using SelbeVan.Common;


namespace SelbeVan.Common.Triggers
{
    public class TestTriggerAction : TriggerAction
    {
        public const string NoMessage = "No test message loaded for trigger action.";

        public override string Action { get { return Constants.XML.TestPrintTriggerAction; } }

        public string TestMessage { get; set; }

        public TestTriggerAction()
        {
            this.TestMessage = NoMessage;
        }

        public override void InitializeFromXML(XElement node)
        {
            XAttribute msgAttr = node.Attribute(Constants.XML.TestPrintMessageAttr);

            // Reloading without the attribute resets the message, so text from an earlier load is
            // not kept.
            if (msgAttr != null)
            {
                this.TestMessage = msgAttr.Value;
            }
            else
                this.TestMessage = TestTriggerAction.NoMessage;
        }

        public override void PerformAction(INameValuePair nameValuePair)
        {
        }
    }
}
