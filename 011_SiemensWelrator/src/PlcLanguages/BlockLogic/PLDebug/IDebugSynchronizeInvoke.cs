/*
 * Marshals delegate calls onto a synchronizing context, optionally tagged with job IDs that can be
 * created, released and listed. A provider interface hands out the synchronizer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.OMSAdapter;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    public interface IDebugSynchronizeInvoke
    {
        bool InvokeRequired { get; }
        
        object Invoke(Delegate method, object[] args);
        
        object Invoke(Delegate method, object[] args, int jobId);

        void InvokeAsync(Delegate method, object[] args);

        int CreateJobId();

        void ReleaseJobId(int jobId);

        IEnumerable<int> JobIds { get; }
    }

    public interface IDebugSynchronizerProvider
    {
        IDebugSynchronizeInvoke Synchronizer { get; }
    }
}
