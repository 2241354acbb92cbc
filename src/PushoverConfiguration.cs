using System.ComponentModel;
using Newtonsoft.Json;

namespace Gidget
{
    /// <summary>
    /// The Pushover keys that alerts are sent with.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [JsonObject]
    public class PushoverConfiguration
    {
        public string UserKey { get; set; }

        public string ApplicationKey { get; set; }

        public PushoverConfiguration Clone()
        {
            return (PushoverConfiguration)MemberwiseClone();
        }
    }
}
