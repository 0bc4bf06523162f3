/*
 * Publishes an operation mode change event and offers calls to register and unregister an online
 * CPU as its source.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IOperationModeEventProvider
    {
        event EventHandler<FailsafeOperationModeChangedEventArgs> OpModePropertyChanged;

        void RegisterOperationModeChangedEvent(IUnspecificOnlineCpu onlineCpu);

        void UnRegisterOperationModeChangedEvent(IUnspecificOnlineCpu onlineCpu);
    }
}
