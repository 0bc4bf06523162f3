/*
 * Extends the failsafe connection with disposal, an asynchronous data fetch reported through a
 * callback, a multi-ES change broker subscription and a PLC online flag.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.EventHandler;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal interface IGoOnlineConnection : IFailsafeConnection, IDisposable
    {
        void BeginGetDataAsync(Action<IAsyncDataDto> updateCallBack);

        void SubscribeMultiEsChangesFor(ICpuGranularCallbackbroker cpuGranularCallbackbroker);

        bool IsAssociatedPlcOnline { get; }
    }
}
