/*
 * Wraps a debug job so it can be observed, and the wrapper is itself an IDebugJob. Because
 * TDebugJob is covariant, a wrapper of IDebugWatchJob also counts as a wrapper of IDebugJob.
 */
using System;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface IObservableDebugJob<out TDebugJob> : IDebugJob, IDisposable
        where TDebugJob : class, IDebugJob
    {
        TDebugJob DebugJob { get; }
    }

    internal interface IObservableDebugWatchJob : IObservableDebugJob<IDebugWatchJob>, IDebugWatchJob
    {
        bool HasOfflineBlockRenderedStatusImpossible();
    }
}
