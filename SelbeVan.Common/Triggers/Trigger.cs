/*
 * Models triggers as lists of TriggerAction objects and defines IfTriggerAction. IfTriggerAction
 * compares a name/value pair's numeric value against conditions read from XML attributes, and runs
 * its nested child actions only when every condition holds. Child actions come from
 * TriggerManager, which builds and initializes them by element name, so If elements can nest to
 * any depth. IfTriggerAction also counts how many times all its conditions were met.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SelbeVan.Common.Triggers
{
    public class Trigger
    {
        private List<TriggerAction> m_TriggerActions;

        /// <summary>
        /// By default a trigger allows one fire; MaximumFires and TimesFired are plain settable
        /// counters here.
        /// </summary>
        public Trigger() : this(1)
        {
        }

        public Trigger(int maxFires)
        {
            m_TriggerActions = new List<TriggerAction>();
            MaximumFires = maxFires;
        }

        public void AddTriggerAction(TriggerAction action)
        {
            m_TriggerActions.Add(action);
        }

        public void InitTriggerFromXML(XElement node)
        {

        }

        public void PerformTriggerActions(INameValuePair nameValuePair)
        {
        }

        public int MaximumFires { get; set; }
        public int TimesFired { get; set; }

        IEnumerable<TriggerAction> TriggerActions
        {
            get { return m_TriggerActions; }
        }
    }

    /// <summary>
    /// Each concrete action names itself through Action, configures itself from its XML element and
    /// acts on one INameValuePair.
    /// </summary>
    public abstract class TriggerAction
    {
        public abstract string Action { get; }
        public abstract void InitializeFromXML(XElement node);
        public abstract void PerformAction(INameValuePair valuePair);
    }

    public class IfTriggerAction : TriggerAction
    {

        public enum Conditions { GreaterThan, GreaterThanOrEqual, Equal, LessThanOrEqual, LessThan, Modulo};
 
        /// <summary>
        /// Holds one comparison value per condition kind, so each kind can appear only once per If.
        /// </summary>
        private Dictionary<Conditions,double> m_Conditions;
        protected List<TriggerAction> m_ChildActions;
 
        public IfTriggerAction()
        {
            m_ChildActions = new List<TriggerAction>();
            m_Conditions = new Dictionary<Conditions, double>();
            NumTimesConditionMet = 0;
        }

        public override string Action
        {
            get { return "If"; }
        }

        //<If gr="" gq="" eq="" />
        //    <TestPrint />
        //</If>
        public override void InitializeFromXML(XElement node)
        {
            // Attribute names map as gr to >, gq to >=, eq to ==, lq to <=, lt to < and mod to
            // divisible; any other attribute is ignored, and a non-numeric value throws
            // ArgumentException from AddCondition.
            foreach (XAttribute att in node.Attributes())
            {
                if (att.Name.LocalName.Equals("gr"))
                {
                    AddCondition(Conditions.GreaterThan, att.Value);
                }
                else if (att.Name.LocalName.Equals("gq"))
                {
                    AddCondition(Conditions.GreaterThanOrEqual, att.Value);
                }
                else if (att.Name.LocalName.Equals("eq"))
                {
                    AddCondition(Conditions.Equal, att.Value);
                }
                else if (att.Name.LocalName.Equals("lq"))
                {
                    AddCondition(Conditions.LessThanOrEqual, att.Value);
                }
                else if (att.Name.LocalName.Equals("lt"))
                {
                    AddCondition(Conditions.LessThan, att.Value);
                }
                else if (att.Name.LocalName.Equals("mod"))
                {
                    AddCondition(Conditions.Modulo, att.Value);
                }
            }

            foreach (XElement element in node.Elements())
            {
                // Returns null for an unknown element name, which AddChildAction drops, so
                // unrecognized children are skipped.
                TriggerAction action = TriggerManager.GetAndInitTriggerActionFromXML(element);
                this.AddChildAction(action);
            }
        }

        public void AddChildAction(TriggerAction action)
        {
            if (action != null)
                m_ChildActions.Add(action);
        }

        public override void PerformAction(INameValuePair nameValuePair)
        {
            double value;
            // Non-double values go through ToString and invariant parsing, so a boxed int 7
            // becomes 7.0; an unparsable or null Value makes the action return without counting or
            // running children.
            if (nameValuePair.Value is double)
                value = (double)nameValuePair.Value;
            else
            {
                try
                {
                    value = double.Parse(nameValuePair.Value.ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return;
                }
            }

            int numMet = 0;
            // A Dictionary's Keys and Values enumerate in the same order, so index i pairs each
            // condition with its own value.
            for (int i = 0; i < m_Conditions.Count; i++)
            {
                double compareAgainst = m_Conditions.Values.ElementAt(i);

                Conditions condition = m_Conditions.Keys.ElementAt(i);
                switch (condition)
                {
                    case Conditions.GreaterThan:
                        if (value > compareAgainst)
                            numMet++;
                        break;
                    case Conditions.GreaterThanOrEqual:
                        if (value >= compareAgainst)
                            numMet++;
                        break;
                    case Conditions.Equal:
                        if (value == compareAgainst)
                            numMet++;
                        break;
                    case Conditions.LessThanOrEqual:
                        if (value <= compareAgainst)
                            numMet++;
                        break;
                    case Conditions.LessThan:
                        if (value < compareAgainst)
                            numMet++;
                        break;
                    case Conditions.Modulo:
                        // Both sides are truncated: with mod=4, value 12 gives remainder 0, and so
                        // does 12.5, because 12.5 % 4 = 0.5 casts to 0.
                        int remainder = (int)(value % (int) compareAgainst);
                        if (remainder == 0)
                            numMet++;
                        break;
                    default:
                        throw new ArgumentException("Unknown condition enum used!");
                }
            }

            // All conditions must hold: with gr=10 and lt=20, value 15 meets both and runs the
            // children, while 25 meets only one and does nothing. An If with no conditions always
            // runs its children.
            if (numMet == m_Conditions.Count)
            {
                NumTimesConditionMet += 1;

                // Children receive the same pair, in the order they were added.
                for (int i = 0; i < m_ChildActions.Count; i++)
                    m_ChildActions[i].PerformAction(nameValuePair);
            }

        }

        public void AddCondition(Conditions condition, string numberStr)
        {
            try
            {
                // Invariant culture means the decimal point is always '.', whatever the machine's
                // locale.
                double number = double.Parse(numberStr, CultureInfo.InvariantCulture);
                AddCondition(condition, number);
            }
            catch
            {
                // Any parse failure, including a null string, is rethrown as an ArgumentException
                // naming the condition and the text.
                throw new ArgumentException(string.Format("The {0} condition's value is not a number: {1}", condition, numberStr));
            }
        }

        public void AddCondition(Conditions condition, double valueToCompareAgainst)
        {
            // A repeated condition keeps its first value; the new one is dropped without error.
            if (!m_Conditions.ContainsKey(condition))
                m_Conditions.Add(condition, valueToCompareAgainst);
        }


        public IEnumerable<Conditions> TriggerConditions
        {
            get { return m_Conditions.Keys; }
        }

        public IEnumerable<double> TriggerConditionValues
        {
            get { return m_Conditions.Values; }
        }


        // Stat states
        public int NumTimesConditionMet { get; private set; }
    }

}
