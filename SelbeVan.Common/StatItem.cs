/*
 * An unchangeable statistic record of id, name, value and time that exposes its name and value
 * through INameValuePair, so trigger actions such as IfTriggerAction can test it.
 */
using System;
using SelbeVan.Common.Triggers;

namespace SelbeVan.Common
{
    public class StatItem : INameValuePair
    {
        public StatItem(int id, string name, object value, DateTime time)
        {
            Id = id;
            ItemName = name;
            ItemValue = value;
            Time = time;
        }

        public int Id { get; private set; }
        public string ItemName { get; private set; }
        public object ItemValue { get; private set; }
        public DateTime Time { get; private set; }


        /// <summary>
        /// Name and Value only mirror ItemName and ItemValue.
        /// </summary>
        public string Name
        {
            get 
            { 
                return ItemName;
            }
        }

        public object Value
        {
            get
            {
                return ItemValue;
            }
        }
    }
}
