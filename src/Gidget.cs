/*
 * Holds the settings for one gidget: a name, a connection string with the SQL query to run, a
 * format string, and whether Pushover notification is on along with its criteria. Clone returns an
 * independent copy, so editing the copy leaves the original unchanged.
 */
namespace Gidget
{
    public class Gidget
    {
        public string GidgetName { get; set; } = "Default";

        public string ConnectionString { get; set; } = "Server=localhost;Database=Sandbox;Trusted_Connection = yes;";

        public string SqlQuery { get; set; } = "SELECT Val AS Result FROM dbo.Table_1";

        public string FormatString { get; set; } = "# of Messages Processed {result}";

        public bool IsPushoverEnabled { get; set; }

        public PushoverCriteria PushoverCriteria { get; set; } = new PushoverCriteria();

        public Gidget Clone()
        {
            return new Gidget
            {
                GidgetName = this.GidgetName,
                ConnectionString = this.ConnectionString,
                SqlQuery = this.SqlQuery,
                FormatString = this.FormatString,
                IsPushoverEnabled = this.IsPushoverEnabled,
                PushoverCriteria = this.PushoverCriteria.Clone()
            };
        }
    }
}
