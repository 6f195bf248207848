/*
 * Maps names to probability weights and picks a name for a value in [0, 1]. A weight is either a
 * fixed fraction such as "0.25", where the fixed total may not exceed 1.0, or a proportional share
 * written "*" or "n*". Proportional shares split whatever fraction the fixed weights leave, in
 * proportion to their share counts. After every addition, the running totals of all weights are
 * rebuilt as interval boundaries. GetKeyFromValue and GetKeyIndexFromValue return the entry, or
 * its position, whose interval contains a value. Weights can also be loaded from XML through
 * PieceWeightsConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Globalization;

namespace SelbeVan.Common
{
    public class WeightsDictionary
    {
        public static readonly string ProportionalWeightMarker = "*";
        // weights read from decimal text add up with rounding: a sum this close to 1.0 is 1.0
        private const double SumTolerance = 1e-9;

        /// <summary>
        /// The total amount of weight, added together.
        /// </summary>
        public double AmountNonProportionalWeight { get; private set; }
        /// <summary>
        /// Counts shares, not entries: an entry of "3*" adds 3.
        /// </summary>
        public int NumProportionalPieces { get; private set; }
        /// <summary>
        /// Based on the amount of non-proportional weight and number of proportional pieces,
        /// the proportion for all the proportional pieces.
        /// </summary>
        public double ProportionWeight
        {
            // Example: fixed weights totalling 0.4 plus entries "*" and "2*" give (1.0 - 0.4) / 3
            // = 0.2 per share, so those entries weigh 0.2 and 0.4.
            get
            {
                if (this.NumProportionalPieces > 0)
                    return (1.0 - this.AmountNonProportionalWeight) / (double)this.NumProportionalPieces;
                else
                    return 0;
            }
        }


        /// <summary>
        /// Key enumeration order is used both to build m_WeightLocations and by ElementAt in the
        /// lookups, so the two stay aligned only if both see the same order.
        /// </summary>
        private Dictionary<string, ValueWeight> m_Weights;

        public WeightsDictionary()
        {
            this.m_Weights = new Dictionary<string, ValueWeight>();

            this.m_WeightLocations = new List<double>();
        }

        public void AddWeight(string name, string weight)
        {
            // Trimming first lets " 2* " be recognised as a proportional entry.
            weight = weight.Trim();

            double result;
            if (weight.EndsWith("*"))
            {
                int amountProportion = AmountProportionForValue(weight);

                this.NumProportionalPieces += amountProportion;

                // Proportional entries are not checked against the 1.0 limit, and a duplicate name
                // throws from Dictionary.Add.
                this.m_Weights.Add(name, new ProportionalWeight(amountProportion));
            }
            else
            {
                // The invariant culture makes "0.5" parse the same on systems that use a comma as
                // the decimal separator.
                result = double.Parse(weight, CultureInfo.InvariantCulture);
                AddWeight(name, result);
            }


            this.UpdateWeightLocationList();
        }

        public void AddWeight(string name, double result)
        {
            // The tolerance lets decimal sums such as 0.1 + 0.2 + 0.7 pass even if they land just
            // above 1.0; with 0.7 already added, adding 0.4 throws.
            if ((this.AmountNonProportionalWeight + result) <= 1.0 + SumTolerance)
            {
                this.AmountNonProportionalWeight += result;

                this.m_Weights.Add(name, new DoubleWeight(result));
            }
            else
                throw new System.ArgumentException("Adding {0} w/ weight {1}, goes over 1.0");

            this.UpdateWeightLocationList();
        }

        public bool ContainsWeight(string name)
        {
            return this.m_Weights.ContainsKey(name);
        }

        /// <summary>
        /// Proportional weights are computed at call time, so adding a fixed weight later shrinks
        /// every share. Unknown names give 0.
        /// </summary>
        public double GetWeight(string name)
        {
            if (this.m_Weights.ContainsKey(name))
            {
                ValueWeight value = this.m_Weights[name];

                if (value is DoubleWeight)
                {
                    return ((DoubleWeight)value).Weight;
                }
                else if (value is ProportionalWeight)
                {
                    ProportionalWeight ptv = value as ProportionalWeight;
                    return this.ProportionWeight * ptv.AmountProportion;
                }
                else
                    throw new System.ArgumentException("Unknown value type in dictionary!");
            }
            else // it's not here?
                return 0;
        }

        private int AmountProportionForValue(string value)
        {
            int tokenIdx = value.LastIndexOf(ProportionalWeightMarker);

            // A bare "*" has the marker at index 0 and counts as one share; "3*" parses the prefix
            // into 3, and a prefix such as "1.5" makes int.Parse throw.
            if (tokenIdx == 0)
                return 1;
            
            string amountStr = value.Substring(0, tokenIdx);

            return int.Parse(amountStr);
        }

        public string GetKeyFromValue(double val)
        {
            // With exactly one entry, its name is returned for any value, even outside [0, 1].
            if (this.m_Weights.Count == 1)
                return m_Weights.Keys.ElementAt(0);

            if (this.m_Weights.Count > 1)
            {
                // if double is within each bar.
                for (int i = 0; i < this.m_WeightLocations.Count - 1; i++)
                {
                    // Both ends are inclusive, so a boundary value goes to the earlier entry. For
                    // example, boundaries 0, 0.25 and 1.0 map 0.25 to the first name and 0.6 to
                    // the second. Values outside the range fall through to null.
                    if (val >= this.m_WeightLocations[i] && val <= this.m_WeightLocations[i + 1])
                    {
                        return m_Weights.Keys.ElementAt(i);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same rules as GetKeyFromValue but returns a position, or -1 when no interval
        /// matches.
        /// </summary>
        public int GetKeyIndexFromValue(double val)
        {
            if (this.m_Weights.Count == 1)
                return 0;

            if (this.m_Weights.Count > 1)
            {
                // if double is within each bar.
                for (int i = 0; i < this.m_WeightLocations.Count - 1; i++)
                {
                    if (val >= this.m_WeightLocations[i] && val <= this.m_WeightLocations[i + 1])
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(
                string.Format(
                    "WeightsDictionary:\n\tNum Proptional:{0}, Amount Non-Proportional Weight:{1}\n",
                    this.NumProportionalPieces,
                    this.AmountNonProportionalWeight)
                );

            foreach (string name in this.m_Weights.Keys)
            {
                builder.Append(
                    string.Format("\t{0}: {1}\n", name, m_Weights[name].ToString())
                    );
            }

            return builder.ToString();
        }

        private List<double> m_WeightLocations;

        /// <summary>
        /// Holds one more element than m_Weights: 0, then each running total. For example, weights
        /// 0.25 and 0.75 give 0, 0.25 and 1.0.
        /// </summary>
        private void UpdateWeightLocationList()
        {
            this.m_WeightLocations.Clear();

            // hardcoded first
            this.m_WeightLocations.Add(0);

            // we're building a running list of probabilities here.
            double locationWeight = 0;
            foreach (string name in this.m_Weights.Keys)
            {
                // GetWeight uses the current proportional share, which is why the list is rebuilt
                // after every addition.
                locationWeight += this.GetWeight(name);
                this.m_WeightLocations.Add(locationWeight);
            }
        }
        
        #region ValueWeights

        /// <summary>
        /// GetWeight handles only the two subclasses below and throws for any other subtype.
        /// </summary>
        private abstract class ValueWeight
        {
            protected ValueWeight()
            { }
        }

        private class DoubleWeight : ValueWeight
        {
            public double Weight { get; private set; }

            public DoubleWeight(double weight)
            {
                this.Weight = weight;
            }

            public override string ToString()
            {
                return Weight.ToString();
            }
        }

        private class ProportionalWeight : ValueWeight
        {
            public int AmountProportion { get; private set; }

            public ProportionalWeight(int amount)
            {
                this.AmountProportion = amount;
            }

            public override string ToString()
            {
                return string.Format("{0}*", this.AmountProportion);
            }
        }
        #endregion

        /// <summary>
        /// Resets the totals as well as the entries so that proportional shares start over.
        /// </summary>
        public void Clear()
        {
            this.m_WeightLocations.Clear();
            this.m_Weights.Clear();
            this.AmountNonProportionalWeight = 0;
            this.NumProportionalPieces = 0;
        }

        /// <summary>
        /// Adds to any weights already present; call Clear first to replace them.
        /// </summary>
        public void LoadFromXml(XElement node)
        {
            PieceWeightsConfig config = new PieceWeightsConfig();
            config.LoadFromXML(node);

            this.LoadFromConfig(config);
        }

        public void LoadFromConfig(PieceWeightsConfig config)
        {
            // Entries are added in their configured order, which sets the interval order. A
            // failing entry throws with the earlier entries already added.
            for (int i = 0; i < config.WeightStrs.Count; i++)
            {
                PieceWeightsConfig.WeightStrings weightEntry = config.WeightStrs[i];
                this.AddWeight(
                    weightEntry.WeightName,
                    weightEntry.WeightAmount
                    );
            }
        }
    }
}
