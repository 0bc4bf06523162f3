/*
 * A disposable timer that raises Elapsed and can be started and stopped.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers
{
    internal interface ITimer : IDisposable
    {
        event EventHandler Elapsed;
        void Start();
        void Stop();
    }
}
