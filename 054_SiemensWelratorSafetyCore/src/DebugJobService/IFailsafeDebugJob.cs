using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.DebugJobService
{
    /// <summary>
    /// Used for CPU debug functions (trace/watch) ->
    /// Provides an interface to debug a failsafe memory tag with the job service
    /// Having more F-peripherals -> having 2 IF-peripherals (up to V16) with an additional 8 DI UP bits
    /// Having two peripherals could be stopped independently, 
    /// (e.g. F-IO-Modul1's tag value has to be gained independently of F-IO-Modul2's tag value)
    /// </summary>
	internal interface IFailsafeDebugJob
    {
        /// <summary>
        /// There are 4 remaining bytes for supervised tags per station
        /// each f-memory tag takes 2 bytes
        /// </summary>
        bool Append(IDebugDataAddress dataAddress);
        /// <summary>
        /// Append data addresses before installing. With 4 bytes per station and 2 bytes per tag,
        /// at most 2 tags fit, so a third Append cannot be taken.
        /// </summary>
        void InstallJob();
        /// <summary>
        /// Counterpart to InstallJob.
        /// </summary>
        void RemoveJob();
         
        /// <summary>
        /// Delivers the monitored values while the job is running.
        /// </summary>
        event EventHandler<FailsafeMonitorJobEventArgs> OnGetMonitoredValue;

        /// <summary>
        /// Tells whether the job is currently installed and running.
        /// </summary>
        bool IsMonitorJobRunning { get; }
    }
}
