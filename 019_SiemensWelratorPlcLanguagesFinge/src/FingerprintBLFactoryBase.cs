namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using System.Threading;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;

    /// <summary>
    /// Base of the factories that create the business logic of the fingerprint service infrastructure
    /// (e.g. <see cref="ProgramInfoFingerprintBLFactory"/>): the tracer of a core object, and new data versions
    /// for the fingerprint data the business logic stores.
    /// </summary>
    internal abstract class FingerprintBLFactoryBase : BusinessLogicDlc
    {
        /// <summary>
        /// The last data version handed out. It starts at the current time in ticks, so versions given out in a
        /// later session stay above the ones already stored.
        /// </summary>
        private static long s_LastDataVersion = DateTime.UtcNow.Ticks;

        /// <summary>
        /// The tracer for the business logic of <paramref name="coreObject"/>; may be null, then nothing is traced.
        /// </summary>
        protected ITraceInfrastructure CreateTraceInfrastructure(ICoreObject coreObject)
        {
            return TraceManager.CreateTracer("FingerprintService." + GetType().Name);
        }

        /// <summary>
        /// A new data version, greater than every one handed out before.
        /// </summary>
        protected long GetNewDataVersion()
        {
            return Interlocked.Increment(ref s_LastDataVersion);
        }
    }
}
