using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The observer factory, as its users call it.
    /// </summary>
    public interface IObserverFactory
    {
        IObserveCommand GetObserverFor(ICommand command);
    }
}
