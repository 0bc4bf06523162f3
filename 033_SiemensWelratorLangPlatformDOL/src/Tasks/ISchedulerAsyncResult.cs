/*
 * Handle for a scheduled invocation that exposes a wait handle and supports disposal.
 */
using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal interface ISchedulerAsyncResult : IDisposable
    {
        IWaitHandle WaitHandle { get; }
    }
}
