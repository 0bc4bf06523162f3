/*
 * Creates observation descriptors through IFactory and subscribes a callback for the objects in a
 * target, returning a subscription. TTarget and TInitialiser are contravariant, and TCallback and
 * TSubscription are covariant.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITargetObservationService<in TTarget, in TInitialiser, TDescriptor, out TCallback, out TSubscription> : IFactory<TInitialiser, TDescriptor>
        where TDescriptor : IObservationDescriptor<TDescriptor>
    {
        TSubscription SubscribeForObjectsInTarget(TTarget target, TDescriptor descriptor, Action<TCallback> callback);
    }
}
