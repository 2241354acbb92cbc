/*
 * Adds a GidgetConfigName property to every Serilog log event, read from the GIDGET_CONFIG_NAME
 * environment variable. Enrich gets the property from GetLogEventProperty, which builds it through
 * CreateProperty. An event that already carries the property keeps its own value.
 */
using System;
using Serilog.Core;
using Serilog.Events;
using System.Runtime.CompilerServices;

namespace Gidget.Enrichers
{
    public class GidgetConfigNameEnricher : ILogEventEnricher
    {
        public const string PropertyName = "GidgetConfigName";

        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(GetLogEventProperty(propertyFactory));
        }

        LogEventProperty GetLogEventProperty(ILogEventPropertyFactory propertyFactory)
        {
            // Built for every event, so each carries the variable's value at that time.
            return CreateProperty(propertyFactory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LogEventProperty CreateProperty(ILogEventPropertyFactory propertyFactory)
        {
            // A missing variable becomes an empty string, so an unset variable still yields the
            // property, with an empty value.
            var gidgetConfigName = Environment.GetEnvironmentVariable("GIDGET_CONFIG_NAME")??"";
            return propertyFactory.CreateProperty(PropertyName, gidgetConfigName);
        }
    }
}
