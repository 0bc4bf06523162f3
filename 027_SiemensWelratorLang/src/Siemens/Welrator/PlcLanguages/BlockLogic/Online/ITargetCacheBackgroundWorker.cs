/*
 * Mirrors a subset of BackgroundWorker's members, namely IsBusy, cancellation support, the DoWork
 * and RunWorkerCompleted events and RunWorkerAsync with an argument, and adds IDisposable.
 */
using System;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface ITargetCacheBackgroundWorker : IDisposable
    {
        bool IsBusy { get; }
        bool WorkerSupportsCancellation { get; set; }

        event DoWorkEventHandler DoWork;
        event RunWorkerCompletedEventHandler RunWorkerCompleted;

        void RunWorkerAsync(object argument);
    }
}
