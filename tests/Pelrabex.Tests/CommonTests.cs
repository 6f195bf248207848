using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using SelbeVan.Common;
using SelbeVan.Common.Triggers;
using Xunit;

namespace Pelrabex.Tests
{
    public class CommonTests
    {
        [Fact]
        public void AnExceptionWhoseTextHasBracesIsLogged()
        {
            var written = new StringWriter();
            var listener = new TextWriterTraceListener(written);
            Trace.Listeners.Add(listener);
            try
            {
                new Log("Test").Exception(new InvalidOperationException("bad {value}"), "while {0}", "loading");
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("bad {value}", written.ToString());
            Assert.Contains("while loading", written.ToString());
        }

        [Fact]
        public void AMiniTraceIsTakenFromAnyCaller()
        {
            Diagnostics.WriteMiniTrace(this, "here");
        }

        class InspectedIf : IfTriggerAction
        {
            public int ChildCount { get { return m_ChildActions.Count; } }
        }

        [Fact]
        public void AnIfTakesOnlyItsOwnChildrenNotThoseOfANestedIf()
        {
            var outer = new InspectedIf();
            outer.InitializeFromXML(XElement.Parse("<If gr='0'><If gr='10'><TestPrint msg='inner'/></If></If>"));

            Assert.Equal(1, outer.ChildCount);
        }
    }
}
