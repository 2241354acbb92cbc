/*
 * Posts a notification to the Pushover API as a form carrying the application key, user key, title
 * and message. The keys come from the GidgetConfig given to the constructor, and the endpoint
 * comes from application settings. Nothing is sent unless both keys are non-blank. The
 * two-argument overload swallows any failure.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Gidget.Properties;

namespace Gidget.Services
{
    public class PushoverService
    {
        private readonly GidgetConfig _gidgetConfiguration;

        public PushoverService(GidgetConfig gidgetConfiguration)
        {
            _gidgetConfiguration = gidgetConfiguration;
        }

        public void SendPushoverNotification(string title, string message)
        {
            SendPushoverNotification(title, message, true);
        }

        public void SendPushoverNotification(string title, string message, bool silentFailure)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_gidgetConfiguration.PushoverConfiguration.UserKey) &&
                    !string.IsNullOrWhiteSpace(_gidgetConfiguration.PushoverConfiguration.ApplicationKey))
                {
                    // The title gets the machine name in parentheses, so "Orders" is sent from
                    // host HOST1 as "Orders (HOST1)".
                    var values = new NameValueCollection
                    {
                        {"token", _gidgetConfiguration.PushoverConfiguration.ApplicationKey},
                        {"user", _gidgetConfiguration.PushoverConfiguration.UserKey},
                        {"title", title + " (" + Environment.MachineName + ")"},
                        {"message", message}
                    };
                    using (var client = new WebClient())
                        client.UploadValues(Settings.Default.PushoverApiUrl, values);
                }
            }
            catch (Exception)
            {
                // When silentFailure is false, the exception is rethrown with its stack trace
                // intact. Otherwise every error is ignored, including web errors and a null
                // PushoverConfiguration.
                if (!silentFailure)
                    throw;
            }
        }
    }
}
