using System;


namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    /// <summary>
    /// The Trace infrastructure (Trace dll) to be wrapped for convenient use
    /// </summary>
    internal interface ITraceInfrastructure
    {
        /// <summary>
        /// Log info trace with tag "Info"
        /// </summary>
        ITrace TraceInfo { get; }

        /// <summary>
        /// Log debug trace to tag "Info"  As the point of call (method name) is stated, the method name with precondition checks should be printed only
        /// </summary>
        ITrace TraceDebug { get; }

        /// <summary>
        /// Log warning trace with tag "Warning"
        /// </summary>
        ITrace TraceWarning { get; }

        /// <summary>
        /// Log error trace with tag "Error"
        /// </summary>
        ITrace TraceError { get; }

        /// <summary>
        /// Object traceId.
        /// </summary>
        string ObjectTraceId { get; }
    }
}
