/*
 * Runs a gidget's SQL query and fills the {token} placeholders of its format string from the first
 * result row, returning the filled text. A token is either a column position or a column name.
 * When a criteria callback is given, the same values fill the Pushover message template and the
 * callback decides whether a notification goes out through the send callback. Either callback may
 * be null to skip alerting.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Gidget.Providers
{
    public class SqlProvider
    {
        public string Process(Gidget gidget, Func<string,string,string,object,bool> evaluatePushoverCriteria, Action<string, string> sendPushoverNotification)
        {
            using (var connection = new SqlConnection(gidget.ConnectionString))
            {
                connection.Open();
                var dataTable = new DataTable();
                var dataAdapter = new SqlDataAdapter(new SqlCommand(gidget.SqlQuery, connection));
                dataAdapter.Fill(dataTable);
                // Only the first row is read, and an empty result throws here before any
                // formatting.
                var row = dataTable.Rows[0];
                connection.Close();

                // The lookarounds capture the text between braces without the braces, and the lazy
                // match stops at the first closing brace, so "{0} of {Total}" yields the tokens 0
                // and Total.
                var tokenMatches = Regex.Matches(gidget.FormatString, @"(?<={).*?(?=})");
                var formatString = gidget.FormatString;
                var pushoverMessage = gidget.PushoverCriteria.Message;
                var criteriaMet = false;
                foreach (Match match in tokenMatches)
                {
                    var columnValue = GetColumnValueFromDataRow(row, match.Value);
                    if (evaluatePushoverCriteria != null)
                    {
                        // N0 adds group separators and drops decimals, so 1234567 becomes
                        // "1,234,567" in an en-US culture. Strings pass through unchanged and null
                        // becomes empty.
                        pushoverMessage =  pushoverMessage?.Replace("{"+match.Value+"}", string.Format("{0:N0}", columnValue));
                        // Criteria are checked on the value of the token that PushoverCriteria.Token
                        // names only.
                        if (match.Value == gidget.PushoverCriteria.Token && evaluatePushoverCriteria(gidget.PushoverCriteria.Token, gidget.PushoverCriteria.Operator, gidget.PushoverCriteria.Value, columnValue))
                            criteriaMet = true;
                    }
                    formatString = formatString.Replace("{"+match.Value+"}", string.Format("{0:N0}", columnValue));
                }

                // If the gidget has no Pushover message template, the notification falls back to
                // the filled format string.
                if (sendPushoverNotification != null && gidget.IsPushoverEnabled && criteriaMet)
                    sendPushoverNotification(gidget.GidgetName, pushoverMessage ?? formatString);


                return formatString;
            }
        }

        private object GetColumnValueFromDataRow(DataRow dr, string substitutionParameter)
        {
            try
            {
                var columnIndex = 0;
                // A token that parses as an integer is read as a zero-based column position, so
                // {0} reads the first column.
                if (!int.TryParse(substitutionParameter,out columnIndex))
                {
                    //no column index supplied but a column name
                    return dr.Table.Columns.Contains(substitutionParameter) && !dr.IsNull(substitutionParameter) ? dr[substitutionParameter] : dr["result"];
                }
                else
                {
                    return dr[columnIndex];
                }
            }
            catch (Exception)
            {
                // An out-of-range index, or an unknown or null column with no result column, yields
                // null, which is formatted as an empty string.
                return null;
            }
        }
    }
}
