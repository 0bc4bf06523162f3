using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The observed command ids of one command processor event, and the observed commands among
    /// those the event reports.
    /// </summary>
    internal interface IObservationSubscription
    {
        void Register(string commandId);

        void UnRegister(string commandId);

        IEnumerable<ICommand> GetObservedCommands(CommandCancelEventArgs eventArgs);
    }
}
