/*
 * Turns VAT command observation on and off with the service's command processor. Enable builds a
 * CommandExecutionObserver from a new ObserverFactory and the processor, then registers each
 * command ID in the static table for each of its events. Disable unregisters the same pairs and
 * drops the observer, so it relies on a prior Enable having set it.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
  /// <summary>
  /// Provides methods to enable and disable VAT as a command observer.
  /// </summary>
  internal sealed class VatServiceCommandObservation : IVatServiceCommandObservation
  {
    private ICommandExecutionObserver m_CommandExecutionObserver;

    /// <summary>
    /// The static table is shared by all instances: "DomainGrid.AutoFillEnd" is observed at start
    /// and after execution, and the other six IDs only after execution, which makes eight
    /// registrations.
    /// </summary>
    private static readonly IDictionary<string, IEnumerable<ObservationEvent>> s_CommandIdsToObserve =
      new Dictionary<string, IEnumerable<ObservationEvent>>
        {
          { "DomainGrid.AutoFillEnd", new[] { ObservationEvent.CommandStarted, ObservationEvent.CommandExecuted } },
          { "Application.GoOnline", new[] { ObservationEvent.CommandExecuted } },
          { "Application.ShowPropertiesDialog", new[] { ObservationEvent.CommandExecuted } },
          { "Application.ShowProperties", new[] { ObservationEvent.CommandExecuted } },
          { "IECPL.VatService.InsertRow", new[] { ObservationEvent.CommandExecuted } },
          { "IECPL.VatService.AddRow", new[] { ObservationEvent.CommandExecuted } },
          { "IECPL.VatService.InsertCommentLine", new[] { ObservationEvent.CommandExecuted } }
        };

    private IVatService VatService
    {
      get;
      set;
    }

    public VatServiceCommandObservation(IVatService vatService)
    {
      VatService = vatService;
    }

    /// <summary>
    /// Registers the VarTable as a command observer to the ICommandProcessor of the given VatService.
    /// </summary>
    public void Enable()
    {
      IObserverFactory observerFactory = new ObserverFactory(VatService);
      // The command processor is read from the concrete VatService class, so any other IVatService
      // implementation throws InvalidCastException here.
      ICommandProcessor commandProcessor = ((Siemens.Welrator.PlcLanguages.VatService.VatService)VatService).CommandProcessor;
      // A new factory is made on each Enable, so its observer cache starts empty each time.
      m_CommandExecutionObserver = new CommandExecutionObserver(observerFactory, commandProcessor);

      foreach (KeyValuePair<string, IEnumerable<ObservationEvent>> commandToObserve in s_CommandIdsToObserve)
      {
        foreach (ObservationEvent currentEvent in commandToObserve.Value)
        {
          m_CommandExecutionObserver.Register(commandToObserve.Key, currentEvent);
        }
      }
    }

    /// <summary>
    /// Unregisters the registered the VarTable as a command observer to the registered ICommandProcessor.
    /// </summary>
    public void Disable()
    {
      foreach (KeyValuePair<string, IEnumerable<ObservationEvent>> commandToObserve in s_CommandIdsToObserve)
      {
        foreach (ObservationEvent currentEvent in commandToObserve.Value)
        {
          m_CommandExecutionObserver.UnRegister(commandToObserve.Key, currentEvent);
        }
      }

      // Once this is cleared, a second Disable without a new Enable in between would fail on the
      // null observer at the UnRegister call.
      m_CommandExecutionObserver = null;
    }
  }
}
