/*
 * Adds an InstanceId property to Serilog log events, holding one Guid created when the type is
 * first used and shared by every enricher in the process. Each enricher builds the property on its
 * first event and reuses it afterwards. Events that already carry the property are left alone.
 */
using System;
using Serilog.Core;
using Serilog.Events;
using System.Runtime.CompilerServices;

namespace Gidget.Enrichers
{
    public class InstanceIdEnricher : ILogEventEnricher
    {
        LogEventProperty _cachedProperty;

        public static readonly Guid InstanceId = Guid.NewGuid();

        public const string PropertyName = "InstanceId";

        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(GetLogEventProperty(propertyFactory));
        }

        LogEventProperty GetLogEventProperty(ILogEventPropertyFactory propertyFactory)
        {
            // The cache has no lock, so concurrent first calls may each build a property. Every
            // one holds the same Guid, so it does not matter which is kept.
            return _cachedProperty ?? (_cachedProperty = CreateProperty(propertyFactory));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LogEventProperty CreateProperty(ILogEventPropertyFactory propertyFactory)
        {
            return propertyFactory.CreateProperty(PropertyName, InstanceId);
        }
    }
}
