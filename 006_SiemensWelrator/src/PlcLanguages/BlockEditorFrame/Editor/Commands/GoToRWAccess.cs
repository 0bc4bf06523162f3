using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
  /// <summary>
  /// Forwards one read/write-access navigation command to the cross-reference command given in the
  /// constructor, passing on its objects and arguments.
  /// </summary>
  internal class GoToRWAccess : CommandBase
  {
    private const string c_ProgramStatusArgument = "ProgramStatus";
    private const string c_ProgramStatusArgumentValue = "On";

    private readonly string m_CommandID;
    private readonly string m_CrossRefCommandID;
    public string CommandID
    {
      get { return m_CommandID; }
    }
    
    public GoToRWAccess(IBlockEditorLogic logic, string commandID, string crossRefCommandID) : base (logic)
    {
      m_CommandID = commandID;
      m_CrossRefCommandID = crossRefCommandID;
    }

    public override CommandResult Execute(ICommand command)
    {
      ICommandProcessor commandProcessor =
        BlockEditorLogicBase.WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
      ICommand crossRefCommand = CreateCrossRefCommand(commandProcessor, command);

      // Targets are not necessarily Ok (e.g. no lines with access in enabled enclosing elements in the section where the find was started.
      // That´s why no check here.
      commandProcessor.Execute(crossRefCommand);
      
      // Returns the cross-reference command's own result, so callers see Ok or NotProcessed
      // exactly as it reported them.
      return crossRefCommand.CommandResult;
    }

    public override TargetUndoBehavior GetUndoBehavior(ICommand command)
    {
      // CommandHistory would add entries with our own target a lot (via our fall-back fct), so it is better to tell him
      // that he needn´t care about the undo-state of X.
      // Furthermore the navigation step rather than the resulting state defines the undo command!
      return TargetUndoBehavior.Ignore;
    }

    public override bool IsResponsible(ICommand command)
    {
      if (command == null)
        throw new ArgumentNullException(nameof(command));

      // We listen only to our own command-Ids.
      if (command.CommandID == CommandID)
      {
        return true;
      }

      return false;
    }

    public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      // Note: The previous behavior of continuing (still true-result even on NotProcessed) does not align with the MAC-Model, which 
      // promises fallback only during these roughly 2 stages: ShowMenu, ShowToolbar (plus OpenMenu for "ExternalMenus").
      // The calling environment (Frame) must not select another command when this command reports NotProcessed. The reason
      // is that this would de-focus the text-control.

      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      if (updateUI == null)
      {
        throw new ArgumentNullException(nameof(updateUI));
      }

      // Library blocks always get the command disabled, without asking the cross-reference
      // command.
      if (BlockEditorLogicBase.KindOfBlock == BlockKind.Library)
      {
        updateUI.Enabled = false;
        return true;
      }
      
      ICommandProcessor commandProcessor =
        BlockEditorLogicBase.WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
      ICommand crossRefCommand = CreateCrossRefCommand(commandProcessor, command);

      // The enabled state comes from the cross-reference command's own UI update, so both agree on
      // availability.
      commandProcessor.UpdateUI(updateUI, crossRefCommand);
      return true; //- We are responsible => to not let "UpdatePaneCommands" => "Update Properties, Help, Navigator" return early
    }

    private ICommand CreateCrossRefCommand(ICommandProcessor commandProcessor, ICommand command)
    {
      // Created fresh for each call, so the program status argument never carries over between
      // executions.
      ICommand crossRefCommand = commandProcessor.CreateCommand(m_CrossRefCommandID, command.CommandObjects, command.Arguments);

      // Basically the state is chosen on "demand" for cross ref, 
      // but in case of status values the logic must be a bit different in case the PLC is paused and its values are not up to date yet
      // Then the user knows that he will see only still outdated values. However if the PLC is not yet running,
      // the user may still be interested in "break-point"-information and won-t act on the offline values anyway.
      if (BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning)
      {
        // Set only while program status runs; otherwise the argument is left as copied from the
        // incoming command.
        crossRefCommand.Arguments[c_ProgramStatusArgument] = c_ProgramStatusArgumentValue;
      }
      return crossRefCommand;
    }
  }
}
