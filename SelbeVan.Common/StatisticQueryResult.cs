/*
 * Named query results exposed as INameValuePair, with the value held in an overridable
 * ResultValue; the integer subclass keeps it in a typed IntValue instead.
 */
using SelbeVan.Common.Triggers;

namespace SelbeVan.Common
{
    public class StatisticQueryResult : INameValuePair
    {
        public StatisticQueryResult(string name)
        {
            this.StatisticName = name;
        }

        public string StatisticName { get; protected set; }

        public virtual object ResultValue { get; set; }

        public string Name
        {
            get
            {
                return StatisticName;
            }
        }

        public object Value
        {
            get
            {
                return ResultValue;
            }
        }
    }

    public class IntegerValueQueryResult : StatisticQueryResult
    {
        public IntegerValueQueryResult(string name) : base(name)
        {
        }


        public override object ResultValue
        {
            get
            {
                return IntValue;
            }
            set
            {
                // Only a boxed int is accepted: assigning 5.0 or 5L is ignored without error, and
                // IntValue keeps its previous value, which starts at 0.
                if (value is int)
                    IntValue = (int) value;
            }
        }

        public int IntValue { get; set; }
    }
}
