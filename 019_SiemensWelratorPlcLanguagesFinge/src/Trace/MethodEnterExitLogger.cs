/*
 * Writes a debug trace line with the method name and object trace id when created and again when
 * disposed, so a using block brackets a method's run.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    using System;

    /// <summary>
    /// Provides helper methods for planned performance measurements.
    /// </summary>
    internal struct MethodEnterExitLogger : IDisposable
    {
        private readonly ITraceInfrastructure m_Tracer;

        private readonly string m_MethodName;

        public MethodEnterExitLogger(ITraceInfrastructure tracer, string methodName)
        {
            this.m_Tracer = tracer;
            // The name is kept only if debug tracing is on at construction; Dispose checks
            // TraceDebug again.
            this.m_MethodName = this.m_Tracer?.TraceDebug != null ? methodName : null;

            this.m_Tracer?.TraceDebug?.Trace(this.m_MethodName, "MethodEnter - " + this.m_Tracer.ObjectTraceId);
        }

        public void Dispose()
        {
            this.m_Tracer?.TraceDebug?.Trace(this.m_MethodName, "MethodExit - " + this.m_Tracer.ObjectTraceId);
        }
    }
}
