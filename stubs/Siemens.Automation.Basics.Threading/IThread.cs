// Stands in for the host framework's Siemens.Automation.Basics.Threading interface IThread, as the PLC languages name it.
using System;
using System.Threading;

namespace Siemens.Automation.Basics.Threading
{
    public interface IThread : IDisposable
    {
        WaitHandle Stopped { get; }

        void Stop();
    }
}
