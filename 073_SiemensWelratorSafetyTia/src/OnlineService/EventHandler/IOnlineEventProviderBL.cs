/*
 * Disposable changed-event handler with per-CPU subscriptions for operation mode changes, through
 * parameterless callbacks, and online state changes, through callbacks given state and target and
 * registered with a priority; each subscribe pairs with an unsubscribe.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IOnlineEventProviderBL : IChangedEventBL, IDisposable
    {
        void SubscribeOperationModeChangedEvent(ICoreObject cpu, Action callback);

        void UnsubscribeOperationModeChangedEvent(ICoreObject cpu, Action callback);

        void SubscribeOnlineStateChangedEvent(ICoreObject cpu, Action<OnlineState, ICoreObject> callback, OnlineEventPriority priority);

        void UnsubscribeOnlineStateChangedEvent(ICoreObject cpu, Action<OnlineState, ICoreObject> callback);
    }
}
