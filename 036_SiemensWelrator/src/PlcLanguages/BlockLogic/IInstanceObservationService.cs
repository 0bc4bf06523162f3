using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Subscribes observers to change events of one object. The descriptor type must describe
    /// itself (IObservationDescriptor of its own type), so descriptor builders can chain and return
    /// the same type. TObserved, TInitialiser are contravariant; TCallback, TSubscription are
    /// covariant.
    /// </summary>
    public interface IInstanceObservationService<in TObserved, in TInitialiser, TDescriptor, out TCallback, out TSubscription> :
        IFactory<TInitialiser, TDescriptor> where TDescriptor : IObservationDescriptor<TDescriptor>
    {
        /// <summary>
        /// Subscribe for change events on observedObject.
        /// </summary>
        /// <param name="observedObject">read change events on this object</param>
        /// <param name="descriptor">describes change events</param>
        /// <param name="callback">will be called on interesting events</param>
        /// <returns>execute the return value to remove the subscription</returns>
        TSubscription SubscribeForObject(TObserved observedObject, TDescriptor descriptor, Action<TCallback> callback);
    }
}
