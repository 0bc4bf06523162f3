/*
 * Hands out one observer per command ID, creating it on first request and caching it for later
 * requests. The switch maps the seven IDs that VatServiceCommandObservation registers to five
 * observer classes, and any other ID throws.
 */
using Siemens.Welrator.PlcLanguages.VatService;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using System;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
  internal class ObserverFactory : IObserverFactory
  {
    private IVatService VatService
    {
      get;
      set;
    }

    /// <summary>
    /// Keys are exact command IDs, so "Application.ShowPropertiesDialog" and
    /// "Application.ShowProperties" each get their own instance of the same observer class.
    /// </summary>
    private readonly IDictionary<string, IObserveCommand> m_Observers =
      new Dictionary<string, IObserveCommand>();

    public ObserverFactory(IVatService vatService)
    {
      VatService = vatService;
    }

    public IObserveCommand GetObserverFor(ICommand command)
    {
      if (command == null)
        throw new ArgumentNullException("command");

      return GetObserverFor(command.CommandID);
    }

    private IObserveCommand GetObserverFor(string commandId)
    {
      // An empty ID also throws ArgumentNullException.
      if (String.IsNullOrEmpty(commandId))
        throw new ArgumentNullException("commandId");

      IObserveCommand result;
      // If CreateObserver throws, the Add step never runs, so nothing is cached and each later
      // request for that ID throws again.
      if (m_Observers.TryGetValue(commandId, out result) == false)
      {
        result = CreateObserver(commandId);
        m_Observers.Add(commandId, result);
      }

      return result;
    }

    private IObserveCommand CreateObserver(string commandId)
    {
      // Each ID in VatServiceCommandObservation's table has a case here, and a new ID added there
      // needs a matching case or its first lookup throws.
      switch (commandId)
      {
        case "DomainGrid.AutoFillEnd":
          return new ObserveAutofillCommand(VatService);

        case "Application.GoOnline":
          return new ObserveGoOnlineCommand(VatService);

        case "Application.ShowPropertiesDialog":
        case "Application.ShowProperties":
          return new ObserveShowPropertiesDialogCommand(VatService);

        case "IECPL.VatService.InsertRow":
        case "IECPL.VatService.AddRow":
          return new ObserveAddLineCommand(VatService);

        case "IECPL.VatService.InsertCommentLine":
          return new ObserveInsertCommentLineCommand(VatService);

        default:
          throw new VatServiceInvalidOperationException("CreateObserver called for unsupported command: " + commandId);
      }
    }
  }
}
