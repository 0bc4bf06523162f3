/*
 * Combines the failsafe objects-changed event provider with explicit subscribe and unsubscribe
 * calls for overall signature change handlers. It is disposable, so its owner ends its use by
 * disposing it rather than only unsubscribing.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener
{
    /// <summary>
    /// split FailsafeInvalidatedEvent from FailsafeChangedEvent to prevent recursion loops
    /// </summary>
    internal interface IFailsafeOverallSignatureEventProvider : IFailsafeObjectsChangedEventProvider, IDisposable
    {
        void UnsubscribeOverallSignatureChangedEvents(EventHandler<IFailsafeSignatureEventArgs> eventHandler);
        void SubscribeOverallSignatureChangedEvents(EventHandler<IFailsafeSignatureEventArgs> eventHandler);
    }
}
