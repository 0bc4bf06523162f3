using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
  /// <summary>
  /// Observes command "Application.GoOnline" and evaluates the result.
  /// </summary>
  /// <remarks>The observer sets all devices for which no online connection could be established to offline state.</remarks>
  internal sealed class ObserveGoOnlineCommand : ObserveCommandBase
  {
    /// <summary>
    /// Initializes a new instance of the ObserveGoOnlineCommand class.
    /// </summary>
    public ObserveGoOnlineCommand(IVatService service)
      : base(service)
    {
    }

    public override void OnCommandStarted(ICommand command)
    {
    }

    public override void OnCommandExecuted(ICommand command)
    {
      // Throws when the command is not a go-online command, so this observer is only ever used for
      // that one ID.
      Check(command, "Application.GoOnline");

      // A true result means the connection came up, or the return code is not one of the listed
      // failure codes; in that case no device needs to be forced offline.
      bool result = EvaluateGoOnlineCommandReturnCode(command);
      if (result)
        return;

      IEnumerable<ICoreObject> targets = GetTargetsFrom(command);
      // Null means the command carried no objects at all, so there is nothing to put back offline.
      if (targets == null)
        return;

      foreach (ICoreObject target in targets)
      {
        // Only targets that have a VAT device get the offline notification; other targets are
        // skipped quietly.
        IVatDevice vatDevice = Service.GetVatDevice(target);
        if (vatDevice != null)
          vatDevice.FireConnectionStateChangeOffline();
      }
    }

    /// <summary>
    /// Collects the target of each command object that is not already an online object, because
    /// only those targets failed to connect.
    /// </summary>
    private IEnumerable<ICoreObject> GetTargetsFrom(ICommand command)
    {
      if (command.CommandObjects == null)
        return null;

      if (command.CommandObjects.Count <= 0)
        return null;

      IList<ICoreObject> targets = new List<ICoreObject>();

      for (int i = 0; i < command.CommandObjects.Count; i++)
      {
        ICoreObject dlcObject = null;

        // A command object may be a core object, a table line view or a business logic object; any
        // other kind gives no target and is skipped.
        if (command.CommandObjects[i] is ICoreObject)
          dlcObject = command.CommandObjects[i] as ICoreObject;
        else if (command.CommandObjects[i] is VarLineView)
        {
          VarLineView lineView = (VarLineView)command.CommandObjects[i];
          dlcObject = lineView.Line.Table.GetTarget();
        }
        else if (command.CommandObjects[i] is IBusinessLogicObject)
        {
          IBusinessLogicObject vatObject = (IBusinessLogicObject)command.CommandObjects[i];
          dlcObject = vatObject.CoreObject;
        }

        // This casts to the concrete VatService type, so any other IVatService implementation
        // throws InvalidCastException here.
        if (dlcObject != null && ((Siemens.Welrator.PlcLanguages.VatService.VatService)Service).OnlineService.IsOnlineObject(dlcObject) == false)
        {
          ICoreObject targetCoreObject = dlcObject.GetTarget();
          // The same target can be added more than once when several objects share it, so a device
          // may receive the offline notification more than once.
          if (targetCoreObject != null)
            targets.Add(targetCoreObject);
        }
      }

      return targets;
    }

        /// <summary>
    /// Evaluates the command return code of an executed go online command.
    /// </summary>
    /// <param name="command">The command to evaluate.</param>
    /// <returns>False if the command return code shows that no online connection was established, otherwise true.</returns>
    internal static bool EvaluateGoOnlineCommandReturnCode(ICommand command)
    {
      // Any other or null command falls through to true, so it is never treated as a failed
      // go-online.
      if (command != null && command.CommandID == "Application.GoOnline")
      {
        // command return codes which mean that the device is not in the right state
        if (command.CommandResult.ReturnCode == CommandReturnCodes.Failed ||
          command.CommandResult.ReturnCode == CommandReturnCodes.ModeChangeRequiredToRun ||
          command.CommandResult.ReturnCode == CommandReturnCodes.RemoteCPUsAreInconsistent ||
          command.CommandResult.ReturnCode == CommandReturnCodes.StandbyConfigIsInconsistent ||
          command.CommandResult.ReturnCode == CommandReturnCodes.MemoryResetRequiredToGoOnline ||
          command.CommandResult.ReturnCode == CommandReturnCodes.WrongOsLevel ||
          command.CommandResult.ReturnCode == CommandReturnCodes.LocalConnectionDown ||
          command.CommandResult.ReturnCode == CommandReturnCodes.Suppressed ||
          (command.CommandResult.ReturnCode == CommandReturnCodes.Other &&
          command.CommandResult.ReturnValue != null &&
          command.CommandResult.ReturnValue is string &&
          (string)command.CommandResult.ReturnValue != "GoOnlineOK"))
        {
          return false;
        }
      }
      return true;
    }
  }
}
