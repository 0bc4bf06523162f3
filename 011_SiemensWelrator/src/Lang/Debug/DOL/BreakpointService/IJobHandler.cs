using System;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Responsible for handling the job for the breakpoints.
    /// </summary>
    internal interface IJobHandler : IDisposable
    {
        /// <summary>
        /// Start job
        /// </summary>
        void Start();

        /// <summary>
        /// Stop job
        /// </summary>
        void Stop();
        
        /// <summary>
        /// True once Start has run and Stop has not yet run.
        /// </summary>
        bool IsJobStarted();

        /// <summary>
        /// True once the underlying job exists, started or not.
        /// </summary>
        bool IsJobCreated();
    }
}
