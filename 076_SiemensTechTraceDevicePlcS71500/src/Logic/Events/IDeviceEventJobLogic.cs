using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Events
{
    /// <summary>
    /// Common trace job logic used for all technology objects instancewise TECH_TRACE jobs.
    /// </summary>
    internal interface IDeviceEventJobLogic
    {
        /// <summary>
        /// Lifecycle of an event job: install or attach, read, then detach or remove.
        /// </summary>
        void InstallJob(IDebugJob debugTraceJob);
        /// <summary>
        /// Returns true when the debug event job exists afterwards.
        /// </summary>
        bool EnsureDebugEventJobCreated(IDebugJob debugTraceJob);        
        void AttachToJob(uint jobRid);
        void DetachJob();
        void RemoveJob();
        void StartReading();
        void StopReading();   
        void ResetState();          
    }
}
