// Stand-in for Serilog.Sinks.GoogleCloudLogging's options (the package is not served here):
// only the members that Gidget sets.
namespace Serilog.Sinks.GoogleCloudLogging
{
    public class GoogleCloudLoggingSinkOptions
    {
        /// <summary>Names the folder, under the system's temp folder, that holds the log file.</summary>
        public string ProjectId { get; set; }

        /// <summary>Kept for the real sink's sake; the stand-in does not use it.</summary>
        public string ResourceType { get; set; }

        /// <summary>Writes one JSON event a line; otherwise plain text lines.</summary>
        public bool UseJsonOutput { get; set; }

        /// <summary>Names the log file, LogName.log.</summary>
        public string LogName { get; set; }

        /// <summary>Kept for the real sink's sake; the stand-in sends nothing anywhere.</summary>
        public string GoogleCredentialJson { get; set; }
    }
}
