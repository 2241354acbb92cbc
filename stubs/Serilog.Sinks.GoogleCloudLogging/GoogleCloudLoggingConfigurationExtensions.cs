// Stand-in for Serilog.Sinks.GoogleCloudLogging's sink (the package is not served here): it hands
// the events on to Serilog.Sinks.File, in <temp>/<ProjectId>/<LogName>.log.
using System.IO;
using Serilog.Configuration;
using Serilog.Formatting;
using Serilog.Formatting.Display;
using Serilog.Formatting.Json;
using Serilog.Sinks.GoogleCloudLogging;

namespace Serilog
{
    /// <summary>
    /// Unlike the real sink, nothing reaches Google Cloud; shared: true lets tests read the file
    /// while it is being written.
    /// </summary>
    public static class GoogleCloudLoggingConfigurationExtensions
    {
        public static LoggerConfiguration GoogleCloudLogging(this LoggerSinkConfiguration sinkConfiguration, GoogleCloudLoggingSinkOptions options)
        {
            ITextFormatter formatter = options.UseJsonOutput
                ? (ITextFormatter)new JsonFormatter(renderMessage: true)
                : new MessageTemplateTextFormatter("{Timestamp:o} [{Level}] {Message:lj} {Properties}{NewLine}{Exception}", null);

            return sinkConfiguration.File(
                formatter,
                Path.Combine(Path.GetTempPath(), options.ProjectId, options.LogName + ".log"),
                shared: true);
        }
    }
}
