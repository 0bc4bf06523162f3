/*
 * Raises an event when the failsafe debug service can be disposed.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
	internal interface IFailsafeDebugServiceEvents
    {
        event EventHandler<EventArgs> FailsafeDebugserviceCanBeDisposed;
    }
}
