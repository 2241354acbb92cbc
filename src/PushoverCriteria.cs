using System.ComponentModel;
using Newtonsoft.Json;

namespace Gidget
{
    /// <summary>
    /// When a gidget's alert is sent: the value of Token compared by Operator (a CriteriaOperators
    /// name) with Value; Message is the alert text, its {tokens} replaced.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [JsonObject]
    public class PushoverCriteria
    {
        public string Token { get; set; }

        public string Operator { get; set; }

        public string Value { get; set; }

        public string Message { get; set; }

        public PushoverCriteria Clone()
        {
            return (PushoverCriteria)MemberwiseClone();
        }
    }
}
