using System.Collections;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Observer that can itself be observed, so change notifications travel along a chain of
    /// elements.
    /// </summary>
    interface IObservedObserver
    {
        /// <remarks>
        /// A value will be given within the observe call.
        /// This value can be nulll, but this then means that there was an update without new value.
        /// Its possible that observers are not ready to receive the value within the call - for this case they should copy the value within the call, and work with it later.
        /// An observer should not be notified again, just because the received value was not changed. Observees which offers a value should also tell whether it is a new one or not.
        ///  OnNotification method calling is triggered by NotifyObserver method
        /// </remarks>
        void OnNotification(string key);

        /// <summary>
        /// The observes do call this method due to register on the element they are observing, they cant be used afterwards to register other observes,
        /// all observes must be registered before the first call.
        /// </summary>
        void Subscribe(IObservedObserver observer);

        /// <summary>
        /// Called by Observed whenever value change - there are to types of callers
        ///  - self called by subclass - if used with explicit dependency registration allows you to notify observer when you want to
        ///  - called by hosting element - g.the global reference handler
        /// </summary>
        /// <remarks>
        /// You should prefer the subclass approach since it allows you to indicate
        /// a more precise cause. When the hosting element makes the call there will only indicated the key at
        /// the first position in the event chain. Which causes problems with recalculation triggered by parallel processing
        /// HasChanged is an example which indicates that the flag is maintained by any linked sub element of the element chain
        /// The behavior prebehavior can be moved to one of the extreme variants
        /// - the parent that uses the NotifyObserver method
        /// - the child that calls the observer it directly
        /// </remarks>
        string Key { get; }

        /// <summary>
        /// If there is an error or there are skipped notifications, Exception or CalculationInProgressAgainException will be thrown to indicate that
        /// the new signature of FProgram should not be calculated but wait for a next slot to calculated.
        /// This is a exceptional case, value;</param>
        /// <exception cref="CalculationInProgressAgainException">
        /// There is calculation (of FProgram) in progress already; There is notification skipped. 
        /// </exception>
        /// <exception cref="Exception">
        /// If there is error.
        /// </exception>
        void NotifyObserver();

        /// <summary>
        /// Number of observed observers
        /// </summary>
        int ObservedCount { get; }

        /// <summary>
        /// Enumerable of the observed observers
        /// </summary>
        IEnumerable Observeds { get; }
    }
}
