/*
 * Tests shared helpers that need no running game: exception logging, mini traces, nested If
 * trigger parsing, timers, random ranges, weight tables and tutorial dialog pages. Each is checked
 * on small inputs built inside the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
            // The listener is removed in finally so it does not stay on the process-wide
            // Trace.Listeners after the test, even when logging throws.
            Trace.Listeners.Add(listener);
            try
            {
                // The exception text contains braces, while the message is a format string with
                // one argument. Both must come out as literal text.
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
            // There is no assertion: the test passes if writing the trace does not throw.
            Diagnostics.WriteMiniTrace(this, "here");
        }

        class InspectedIf : IfTriggerAction
        {
            /// <summary>
            /// Exposes the count of the protected child list, which the If fills while it reads its
            /// XML.
            /// </summary>
            public int ChildCount { get { return m_ChildActions.Count; } }
        }

        [Fact]
        public void AnIfTakesOnlyItsOwnChildrenNotThoseOfANestedIf()
        {
            var outer = new InspectedIf();
            // The outer If's direct children are the nested If and Unknown. TestPrint belongs to
            // the inner If and is not counted.
            outer.InitializeFromXML(XElement.Parse("<If gr='0'><If gr='10'><TestPrint msg='inner'/></If><Unknown/></If>"));

            // an element of no known action is skipped
            Assert.Equal(1, outer.ChildCount);
            // a condition that is not a number is not dropped quietly
            Assert.Throws<ArgumentException>(() => new IfTriggerAction().InitializeFromXML(XElement.Parse("<If gr='ten'/>")));
        }

        [Fact]
        public void ATimerFiresWhenItsIntervalIsReached()
        {
            var timer = new Timer { Interval = TimeSpan.FromSeconds(1) };
            int fired = 0;
            timer.TimerFired += (s, e) => fired++;
            timer.StartTimer();
            timer.Update(TimeSpan.FromSeconds(0.5));
            // Two half-second updates reach the one-second interval exactly, so the timer fires
            // once.
            timer.Update(TimeSpan.FromSeconds(0.5));

            Assert.Equal(1, fired);
        }

        [Fact]
        public void ARandomRangeBelowZeroReachesItsLowestValue()
        {
            var rand = new RandomNumStream(1);
            // Per the assertions, the upper bound 2 is excluded: draws fall between -2 and 1, and
            // -2 must appear among 100 draws.
            int[] draws = Enumerable.Range(0, 100).Select(i => rand.Next(-2, 2)).ToArray();

            Assert.Contains(-2, draws);
            Assert.All(draws, d => Assert.InRange(d, -2, 1));
        }

        [Fact]
        public void DecimalWeightsThatAddUpToOneLoad()
        {
            var weights = new WeightsDictionary();
            weights.LoadFromXml(XElement.Parse(
                "<Pieces><Weight key='Blue' weight='0.2'/><Weight key='Green' weight='0.4'/><Weight key='Red' weight='0.3'/><Weight key='Yellow' weight='0.1'/></Pieces>"));

            // Summed in order, the weights reach 0.2, 0.6, 0.9 and 1.0, so 0.95 falls in Yellow's
            // band.
            Assert.Equal("Yellow", weights.GetKeyFromValue(0.95));
        }

        [Fact]
        public void ATutorialPageWithoutATitleIsRefused()
        {
            XElement page = XElement.Parse("<DialogPage type='tutorial'><Text>Turn four pieces.</Text></DialogPage>");

            // Both the shared tutorial page class and the game's own must refuse a page without a
            // title.
            Assert.Throws<ArgumentException>(() => new SelbeVan.Common.Dialogs.DialogTutorialPage().LoadFromXML(page));
            Assert.Throws<ArgumentException>(() => new Pelrabex.Dialogs.DialogTutorialPage().LoadFromXML(page));
        }
    }
}
