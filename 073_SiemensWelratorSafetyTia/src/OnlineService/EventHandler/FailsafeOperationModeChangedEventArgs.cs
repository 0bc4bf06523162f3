/*
 * Event arguments that carry the online CPU whose failsafe operation mode changed, set once
 * through the constructor.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal class FailsafeOperationModeChangedEventArgs : EventArgs, IFailsafeOperationModeChangedEventArgs
    {
        public IUnspecificOnlineCpu OnlineCpu { get; }

        public FailsafeOperationModeChangedEventArgs(IUnspecificOnlineCpu onlineCpu)
        {
            OnlineCpu = onlineCpu;
        }
    }
}
