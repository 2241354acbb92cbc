using Gidget.Enrichers;
using Serilog.Configuration;

namespace Serilog
{
    /// <summary>
    /// Adds Gidget's own enrichers to the logger configuration, as Serilog's enricher packages do.
    /// </summary>
    public static class GidgetLoggerEnrichmentConfigurationExtensions
    {
        public static LoggerConfiguration WithInstanceId(this LoggerEnrichmentConfiguration enrichmentConfiguration)
        {
            return enrichmentConfiguration.With<InstanceIdEnricher>();
        }

        public static LoggerConfiguration WithGidgetConfigName(this LoggerEnrichmentConfiguration enrichmentConfiguration)
        {
            return enrichmentConfiguration.With<GidgetConfigNameEnricher>();
        }
    }
}
