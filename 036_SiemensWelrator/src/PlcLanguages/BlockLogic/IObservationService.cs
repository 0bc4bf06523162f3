using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Service to subscribe to observed changes described by a descriptor.
    /// </summary>
    public interface IObservationService<in TInitialiser, TDescriptor, out TCallback, out TSubscription> : IFactory<TInitialiser, TDescriptor>
        where TDescriptor : IObservationDescriptor<TDescriptor>
    {
        /// <summary>
        /// Subscribes the callback to the changes described by the descriptor.
        /// </summary>
        TSubscription Subscribe(TDescriptor descriptor, Action<TCallback> callback);
    }
}
