/*
 * Runs GidgetForm against the SQL Server and Pushover processes that one shared fixture starts.
 * Each test writes a configuration, advances the rotation through the private ProcessNextGidget,
 * and then reads one of several results: the label, its tooltip, the lines the Pushover process
 * recorded, or the log file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gidget.Enrichers;
using Newtonsoft.Json.Linq;
using Xunit;
using static Gidget.Tests.GidgetTestHost;

namespace Gidget.Tests
{
    /// <summary>
    /// The fixture is created once for the whole class, so its messages file builds up across
    /// tests.
    /// </summary>
    public class GidgetProcessingTests : IClassFixture<StandInsFixture>
    {
        private readonly StandInsFixture _standIns;

        public GidgetProcessingTests(StandInsFixture standIns)
        {
            _standIns = standIns;
        }

        /// <summary>
        /// Every gidget queries the fixture's SQL Server through its connection string.
        /// </summary>
        private Gidget NewGidget(string name, string sqlQuery, string formatString)
        {
            return new Gidget { GidgetName = name, ConnectionString = _standIns.ConnectionString, SqlQuery = sqlQuery, FormatString = formatString };
        }

        private static GidgetConfig NewConfiguration(params Gidget[] gidgets)
        {
            return new GidgetConfig { Gidgets = gidgets.ToList() };
        }

        private static string ShowNext(GidgetForm form)
        {
            Call(form, "ProcessNextGidget");
            return Field<Label>(form, "messageLbl").Text;
        }

        /// <summary>
        /// Each line is one request that the Pushover process recorded; the tests parse each line
        /// as JSON.
        /// </summary>
        private string[] SentMessages()
        {
            return File.ReadAllLines(_standIns.MessagesFile);
        }

        [Fact]
        public void GidgetShowsItsFirstRowByColumnIndexAndName()
        {
            using (var form = CreateForm(NewConfiguration(NewGidget("Totals", "SELECT 1234, 5000 AS Total", "{0} of {Total}"))))
            {
                // "{0}" picks the first column by index and "{Total}" picks a column by name. Both
                // integers come out with N0 group separators, for example 1234 becomes "1,234" in
                // en-US, so the expected text is built under the current culture.
                Assert.Equal(string.Format("{0:N0} of {1:N0}", 1234, 5000), ShowNext(form));
                // The tooltip shows the gidget's name.
                Assert.Equal("Totals", Field<ToolTip>(form, "messageLblToolTip").GetToolTip(Field<Label>(form, "messageLbl")));
            }
        }

        [Fact]
        public void FailingAndEmptyGidgetsAreSkippedAndTheRotationGoesOn()
        {
            // Broken fails because the table does not exist, Empty returns no rows, and Word
            // returns one row.
            var configuration = NewConfiguration(
                NewGidget("Broken", "SELECT X FROM Missing", "{X}"),
                NewGidget("Empty", "SELECT 1 WHERE 0", "{0}"),
                NewGidget("Word", "SELECT 'ok' AS Word", "{Word}"));

            using (var form = CreateForm(configuration))
            {
                // After one step the label still shows its starting text, so neither failure
                // changed it; by the second step the rotation has reached Word.
                Assert.Equal("Loading...", ShowNext(form));
                Assert.Equal("ok", ShowNext(form));
            }
        }

        [Fact]
        public void AlertIsSentWhenTheNamedTokenMeetsTheCriteria()
        {
            // Every row has Processed 3, and the criteria send an alert when Failed is greater
            // than 0.
            Gidget Failures(string name, int failed, string message, bool enabled = true)
            {
                var gidget = NewGidget(name, $"SELECT 3 AS Processed, {failed} AS Failed", "{Processed} processed, {Failed} failed");
                gidget.IsPushoverEnabled = enabled;
                gidget.PushoverCriteria = new PushoverCriteria { Token = "Failed", Operator = "GT", Value = "0", Message = message };
                return gidget;
            }

            // Quiet sends nothing (0 is not greater than 0). Loud sends "2 failed" from its own
            // message. Plain has no message, so the shown text "3 processed, 5 failed" is used.
            // Off sends nothing even with 7.
            var configuration = NewConfiguration(
                Failures("Quiet", 0, "{Failed} failed"),
                Failures("Loud", 2, "{Failed} failed"),
                Failures("Plain", 5, null),
                Failures("Off", 7, null, enabled: false));
            configuration.PushoverConfiguration = new PushoverConfiguration { UserKey = "user-key", ApplicationKey = "app-key" };

            // Earlier tests may already have written lines to the file, so only lines after this
            // count are checked.
            int before = SentMessages().Length;
            using (var form = CreateForm(configuration))
            {
                // One step for each gidget, in list order.
                configuration.Gidgets.ForEach(gidget => ShowNext(form));
            }

            var sent = SentMessages().Skip(before).Select(JObject.Parse).ToList();
            // The title is the gidget's name followed by the machine name in parentheses, and the
            // token is the application key.
            Assert.Equal(new[] { $"Loud ({Environment.MachineName})", $"Plain ({Environment.MachineName})" }, sent.Select(m => (string)m["title"]));
            Assert.Equal(new[] { "2 failed", "3 processed, 5 failed" }, sent.Select(m => (string)m["message"]));
            Assert.All(sent, m => Assert.Equal("app-key", (string)m["token"]));
        }

        [Fact]
        public void BlankKeySendsNoAlert()
        {
            var gidget = NewGidget("Loud", "SELECT 2 AS Failed", "{Failed} failed");
            gidget.IsPushoverEnabled = true;
            gidget.PushoverCriteria = new PushoverCriteria { Token = "Failed", Operator = "GT", Value = "0" };
            var configuration = NewConfiguration(gidget);
            // The criteria are met (2 > 0), but a user key that is only whitespace counts as
            // blank.
            configuration.PushoverConfiguration = new PushoverConfiguration { UserKey = " ", ApplicationKey = "app-key" };

            int before = SentMessages().Length;
            using (var form = CreateForm(configuration))
            {
                ShowNext(form);
            }

            Assert.Equal(before, SentMessages().Length);
        }

        /// <summary>
        /// Unknown or blank operators, a blank token, and a blank or non-numeric threshold all give
        /// false. So do a null value and the double 6.5, even though 6.5 is greater than 5. The
        /// "ne" row expects false because 5 equals 5.
        /// </summary>
        [Theory]
        [InlineData("Failed", "EQ", "5", 5, true)]
        [InlineData("Failed", "ne", "5", 5, false)]
        [InlineData("Failed", "GT", "5", 6, true)]
        [InlineData("Failed", "LT", "5", 5, false)]
        [InlineData("Failed", "GTE", "5", 5, true)]
        [InlineData("Failed", "LTE", "5", 6, false)]
        [InlineData("", "GT", "5", 6, false)]
        [InlineData("Failed", " ", "5", 6, false)]
        [InlineData("Failed", "GT", "", 6, false)]
        [InlineData("Failed", "GT", "five", 6, false)]
        [InlineData("Failed", "GT", "5", 6.5, false)]
        [InlineData("Failed", "GT", "5", null, false)]
        [InlineData("Failed", "ABOVE", "5", 6, false)]
        public void CriteriaCompareTheTokenValue(string token, string op, string value, object actualValue, bool expected)
        {
            using (var form = CreateForm(NewConfiguration()))
            {
                // The criteria check is called directly with the token, operator, threshold and
                // the row's value; this form's configuration has no gidgets.
                Assert.Equal(expected, Call(form, "EvaluatePushoverCriteria", token, op, value, actualValue));
            }
        }

        [Fact]
        public void EventsCarryTheConfigurationNameThatProcessingSets()
        {
            // The variable starts as "before" so the test can show that processing replaces it
            // with the configuration's name.
            Environment.SetEnvironmentVariable("GIDGET_CONFIG_NAME", "before");
            // The Guid makes the name unique, so this run's event can be told apart in a log file
            // that is kept between runs.
            string gidgetName = "Logged " + Guid.NewGuid();
            var configuration = NewConfiguration(NewGidget(gidgetName, "SELECT 1", "{0}"));
            configuration.ConfigurationName = "Logging";

            using (var form = CreateForm(configuration))
            {
                ShowNext(form);
            }

            // The path follows the sink's <temp>/<ProjectId>/<LogName>.log layout.
            string logFile = Path.Combine(Path.GetTempPath(), "YOUR_GCP_PROJECT_ID", "Gidget.log");
            // ReadWrite sharing is needed because the logger may still hold the file open.
            using (var reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // The JSON output writes one event per line; Last takes the newest event for this
                // gidget.
                var processed = reader.ReadToEnd().Split('\n').Where(line => line.Contains(gidgetName)).Select(JObject.Parse).Last();
                var properties = processed["Properties"];
                Assert.Equal("Logging", (string)properties["GidgetConfigName"]);
                Assert.Equal(Environment.MachineName, (string)properties["MachineName"]);
                Assert.Contains(Environment.UserName, (string)properties["EnvironmentUserName"]);
                // InstanceId is a static value on the enricher, so it is the same for the whole
                // test process.
                Assert.Equal(InstanceIdEnricher.InstanceId.ToString(), (string)properties["InstanceId"]);
            }
        }
    }
}
