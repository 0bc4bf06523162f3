using System;
using System.Linq;
using System.Xml.XPath;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
  /// <summary>
  /// Observes about the result of the command "Application.ShowPropertiesDialog" and evaluates the result.
  /// </summary>
  internal sealed class ObserveShowPropertiesDialogCommand : ObserveCommandBase
  {
    /// <summary>
    /// Initializes a new instance of the ObserveShowPropertiesDialogCommand class.
    /// </summary>
    public ObserveShowPropertiesDialogCommand(IVatService service)
      : base(service)
    {
    }

    /// <summary>
    /// Is called when the command execution was started.
    /// </summary>
    /// <param name="command">The command object of the started command.</param>
    public override void OnCommandStarted(ICommand command)
    {
    }

    /// <summary>
    /// Is called when the command execution has finished.
    /// </summary>
    /// <param name="command">The command that was executed.</param>
    public override void OnCommandExecuted(ICommand command)
    {
      Check(command);

      // when the properties dialog was closed with cancel and contains at least one object
      // type that is supported in VAT, all open tables are notified
      if ((command.CommandResult.ReturnCode & CommandReturnCodes.Canceled) > 0 &&
         command.CommandObjects != null &&
         IsCommandObjectSupportedInVat(command))
      {
        // This runs before the context check below, so tables are notified even when the dialog
        // was not opened on a table.
        Service.NotifyShowPropertiesCanceledToAllOpenTables();
      }

      // Without a core context object the line refresh has nothing to apply to; the cancel
      // notification above has already been sent.
      if ((command.ContextObject as ICoreObject) == null)
        return;

      ICoreObject contextObject = (ICoreObject)command.ContextObject;

      // the lines are only updated when the properties dialog was called on a VarTable
      if (!contextObject.IsTypeOf(VarTableData.FullName) && !contextObject.IsTypeOf(VarTableForceData.FullName))
        return;

      if (command.CommandObjects == null)
        return;

      // Only the VarLine objects in the collection are refreshed; every other object in it is
      // ignored.
      foreach (object commandObject in command.CommandObjects)
      {
        VarLine varLine = commandObject as VarLine;
        if (varLine != null)
          varLine.VarLineView.DoUpdatedLineChange();
      }
    }

    /// <summary>
    /// Checks if a command object exists that is supported in VAT.
    /// </summary>
    /// <param name="command">The command to check for.</param>
    /// <returns>True if one or more command objects supported in VAT exist otherwise false.</returns>
    private static bool IsCommandObjectSupportedInVat(ICommand command)
    {
      // The result is true as soon as one object is a data block or a tag; objects that are not
      // core objects are skipped.
      bool isSupported = command.CommandObjects.Cast<object>().Select(commandObject => commandObject as ICoreObject).Any(
        commandCoreObject => commandCoreObject != null && (commandCoreObject.IsTypeOf(DataBlockData.FullName) || commandCoreObject.IsTypeOf(EAMTZTagData.FullName)));
      return isSupported;
    }

    private void Check(ICommand command)
    {
      if (command == null)
        throw new ArgumentNullException("command");

      if ("Application.ShowPropertiesDialog".Equals(command.CommandID) == false &&
        "Application.ShowProperties".Equals(command.CommandID) == false)
      {
        // The concatenation puts no spaces around "or", so the two IDs run together in the
        // message.
        throw new ArgumentException("The command with the command ID " + command.CommandID
          + " has not the expected command ID Application.ShowPropertiesDialog"
          + "or" + "Application.ShowProperties" + ".");
      }
    }
  }
}
