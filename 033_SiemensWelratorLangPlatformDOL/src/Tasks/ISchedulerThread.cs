/*
 * Scheduler thread contract that reports whether invocation is required, begins delegate
 * invocations and aborts.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal interface ISchedulerThread : IDisposable
    {
        bool InvokeRequired { get; }

        ISchedulerAsyncResult BeginInvoke(Delegate method, object[] args);

        void Abort();
    }
}
