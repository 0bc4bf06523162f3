/*
 * Creates observation descriptors through IFactory and subscribes a callback for objects of the
 * given TypeId array, returning a subscription.
 */
using Siemens.Automation.ObjectFrame.Meta;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITypeObservationService<in TInitialiser, TDescriptor, TType, out TCallback, out TSubscription> : IFactory<TInitialiser, TDescriptor>
        where TDescriptor : IObservationDescriptor<TDescriptor>
    {
        TSubscription Subscribe(TDescriptor descriptor, TypeId[] typeIds, Action<TCallback> callback);
    }
}
