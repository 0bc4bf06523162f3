using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    /// <summary>
    /// This class describes the contract for the subscription to change events for FailsafeObjects.
    /// </summary>
    public interface IFailsafeObjectsChangedEventProvider
    {
        /// <summary>
        /// Subscribes the passed event handler for FailsafeObject change events.
        /// </summary>
        /// <param name="eventHandler">The event handler to subscribe for FailsafeObject change events.</param>
        /// <seealso cref="UnsubscribeObjectsChanged"/>
        void SubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler);

        /// <summary>
        /// Unsubscribes the passed event handler from FailsafeObject change events.
        /// </summary>
        /// <param name="eventHandler">The event handler to unsubscribe from FailsafeObject change events.</param>
        /// <seealso cref="SubscribeObjectsChanged"/>
        void UnsubscribeObjectsChanged(EventHandler<IFailsafeObjectChangedEventArgs> eventHandler);
    }
}
