using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
  /// <summary>
  /// Observes vat command "IECPL.VatService.InsertCommentLine" and evaluates the result.
  /// </summary>
  internal sealed class ObserveInsertCommentLineCommand : ObserveCommandBase
  {
    /// <summary>
    /// Initializes a new instance of the ObserveInsertCommentLineCommand class.
    /// </summary>
    public ObserveInsertCommentLineCommand(IVatService service)
      : base(service)
    {
    }

    /// <summary>
    /// Is executed when the execution of the command has been started.
    /// </summary>
    /// <param name="command">The command that was started.</param>
    /// <remarks>Do not implement anything here, because the result of the manipulation, that the user has made
    /// with the command, is not known yet.</remarks>
    public override void OnCommandStarted(ICommand command)
    {
    }

    /// <summary>
    /// Is executed after the command has been executed.
    /// </summary>
    /// <param name="command">The command to check for an event it has raised.</param>
    public override void OnCommandExecuted(ICommand command)
    {
      // Throws for a null command or a foreign command ID, so a wrongly routed command fails early
      // instead of being misread.
      Check(command);

      // get the new inserted line inserted by the command InsertCommentLine
      VarLine newLine = command.CommandResult.ReturnValue as VarLine;
      // The return value is null or of another type when no comment line was inserted, and then
      // there is nothing to focus.
      if (newLine == null)
        return;

      // A table with no open view has no grid to move the cursor in.
      if (newLine.Table.VarTableView != null)
      {
        // set the cursor in the new inserted line
        newLine.Table.VarTableView.InvokeGridActionSetCursorToColumnAndRow(newLine);
        // The cursor must be placed on the new line first, because the edit starts in whichever
        // cell the cursor is in.
        newLine.Table.VarTableView.InvokeGridActionEditReferenceCell();
      }
    }

    /// <summary>
    /// Checks if the given command is workable by this observer.
    /// </summary>
    /// <param name="command">The command to check.</param>
    /// <exception cref="ArgumentNullException">Is thrown when command is null.</exception>
    /// <exception cref="ArgumentException">Is thrown when commands ID is not as expected.</exception>
    private void Check(ICommand command)
    {
      if (command == null)
        throw new ArgumentNullException("command");

      if ("IECPL.VatService.InsertCommentLine".Equals(command.CommandID) == false)
        throw new ArgumentException("The command with the command ID " + command.CommandID
          + " has not the expected command ID IECPL.VatService.InsertCommentLine.");
    }
  }
}
