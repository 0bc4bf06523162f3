/*
 * Disposable changed-event handler that attaches or detaches a callback for online value changes
 * of an offline target; unsubscribing takes the target and the delegate used when subscribing.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IMultiEsChangedEventBl : IChangedEventBL, IDisposable
    {
        void SubscribeForMultiEsChange(ICoreObject offlineTarget, Action<OnlineValueChanged> callBack);
        void UnSubscribeMultiEsChangeEvent(ICoreObject offlineTarget, Action<OnlineValueChanged> callBack);
    }
}
