/*
 * Holds five attribute name strings, all prefixed IecplTis, for the maximum trace job, address,
 * large buffer and total measurement counts and for diagnostics support.
 */
namespace Siemens.TechTrace.Device.Plc.Mdd
{
    internal static class MddAttributeNames
    {
        public const string MaxNumberOfTraceJobs = "IecplTisMaxNumberOfTraceJobs";
        public const string MaxTraceAddresses = "IecplTisMaxTraceAddresses";
        public const string MaxLargeBufferSize = "IecplTisMaxLargeBufferSize";
        public const string MaxTotalTraceMeasurements = "IecplTisMaxTotalTraceMeasurements";
        public const string ToDiagnosticsSupported = "IecplTisToDiagnosticsSupported";
    }
}
