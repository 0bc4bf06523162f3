/*
 * Contract for an object that is both observed and observer: it subscribes observers, notifies
 * them, reacts to string-keyed notifications, and lists what it observes as a non-generic
 * IEnumerable.
 */
using System.Collections;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IObservedObserver
    {
        void OnNotification(string key);
        void Subscribe(IObservedObserver observer);
        string Key { get; }
        void NotifyObserver();
        int ObservedCount { get; }
        IEnumerable Observeds { get; }
    }
}
