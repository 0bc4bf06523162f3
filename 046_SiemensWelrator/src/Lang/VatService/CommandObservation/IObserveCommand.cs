using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The observe command, as its users call it.
    /// </summary>
    public interface IObserveCommand
    {
        void OnCommandStarted(ICommand command);
        void OnCommandExecuted(ICommand command);
    }
}
