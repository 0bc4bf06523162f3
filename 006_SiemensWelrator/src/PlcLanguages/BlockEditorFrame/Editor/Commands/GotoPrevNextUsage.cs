/*
 * Moves to the previous or next usage of the focused identifier by building a find-usage command
 * with search arguments and running it through the editor's command processor. Execute first turns
 * the focused reference ID into an ident and returns Ok at once if there is none. When the search
 * returns Ok, or NotProcessed with a ReturnValues whose Found is false, it either runs
 * GotoDefinition or logs a feedback message. Any other result moves the view frame's splitter to
 * the bottom. UpdateCommandUI enables the command only while the focused reference resolves to an
 * ident.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
  internal class GotoPrevNextUsage : CommandBase
  {
    /// <summary>
    /// The command ID sets the direction: Left searches "Up" and may fall back to the definition,
    /// while Right searches "Down" and picks the next-usage feedback title.
    /// </summary>
    public const string CommandIDLeft = "IECPL.BlockEditorFrame.UsageLeft";
    public const string CommandIDRight = "IECPL.BlockEditorFrame.UsageRight";

    public GotoPrevNextUsage(IBlockEditorLogic editorLogic) : base(editorLogic) {}

    public override CommandResult Execute(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      IIdent ident = IdentFromRefID(BlockEditorLogicBase.BlockEditorControlBase.GetFocusedIdent());
      if (ident == null)
      {
        // With nothing to search for, Ok is returned, so the caller sees no failure and no
        // feedback is logged.
        return new CommandResult(CommandReturnCodes.Ok);
      }

      CommandResult commandResult = ExecuteCommandGoto(command, ident);

      // Found is read only after the type test. A NotProcessed result carrying some other
      // ReturnValue, or any other return code, goes to the splitter branch.
      if (commandResult.ReturnCode == CommandReturnCodes.Ok ||
        (commandResult.ReturnCode == CommandReturnCodes.NotProcessed &&
         commandResult.ReturnValue is ReturnValues && 
         (commandResult.ReturnValue as ReturnValues).Found == false))
      {
        if (IsGotoDefinitionPossible(command, ident))
        {
          ExecuteCommandGotoDefinition(command);
        }
        else
        {
          LogFeedbackGotoUsageNotPossible(command.CommandID);
        }
      }
      else
      {
        SplitterMover.Instance.MoveToPosition(((IView)BlockEditorLogicBase.BlockEditorControlBase).ViewFrame, SplitterMove.Bottom);
      }
      
      return commandResult;
    }

    public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      if (updateUI == null)
      {
        throw new ArgumentNullException(nameof(updateUI));
      }

      // Enabling uses the same lookup as Execute, so the command is disabled exactly when Execute
      // would return early.
      updateUI.Enabled = IdentFromRefID(BlockEditorLogicBase.BlockEditorControlBase.GetFocusedIdent()) != null;

      return true;
    }

    public override TargetUndoBehavior GetUndoBehavior(ICommand command)
    {
      return TargetUndoBehavior.Ignore;
    }

    public override bool IsResponsible(ICommand command)
    {
      // Returns true for every command, including null. The command ID is only read later, inside
      // Execute and its helpers.
      return true;
    }

    private bool IsGotoDefinitionPossible(ICommand command, IIdent ident)
    {
      if (command.CommandID == CommandIDLeft)
      {
        // Only the Left command falls back to the definition, and only for an interface access or
        // a constant in local scope.
        if (ident is IInterfaceAccess || IsLocalConstant(ident))
        {
          return true;
        }
      }

      return false;
    }

    private bool IsLocalConstant(IIdent ident)
    {
      return ident is IConstant && ident.Scope == OperandScope.Local;
    }

    private CommandResult ExecuteCommandGotoDefinition(ICommand command)
    {
      // The definition command is created without the incoming command's objects or arguments.
      // Execute ignores the result this method returns.
      ICommand gotoDefinitionCommand = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.GotoDefinition");
      ICommandExecutionResult result = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(gotoDefinitionCommand);

      CommandResult commandResult = result.CommandResult;
      return commandResult;
    }

    private CommandResult ExecuteCommandGoto(ICommand command, IIdent ident)
    {
      ICommand findUsageCommand = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand(BlockEditorLogicBase.FindUsageCommandID);
      // Setting the target and working context makes the search run in this editor rather than
      // wherever the processor would route it.
      findUsageCommand.CommandTarget = BlockEditorLogicBase;
      findUsageCommand.WorkingContext = BlockEditorLogicBase.WorkingContext;

      // "Search" carries the text form of the ident, and "SearchObject" carries the ident itself.
      findUsageCommand.Arguments.Add("Search", GetDisplayStringOfIdent(ident));
      findUsageCommand.Arguments.Add("SearchObject", ident);
      findUsageCommand.Arguments.Add("Start", "Current");
      findUsageCommand.Arguments.Add("SearchReplaceOption.Direction", command.CommandID == CommandIDLeft ? "Up" : "Down");
      findUsageCommand.Arguments.Add("SearchReplaceOption.MatchCase", true);
      findUsageCommand.Arguments.Add("SearchReplaceOption.MatchWholeWord", true);
      findUsageCommand.Arguments.Add("Usage", true);
      findUsageCommand.Arguments.Add("SearchTextPosition", -1);

      CommandResult commandResult = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(findUsageCommand).CommandResult;

      return commandResult;
    }

    private string GetDisplayStringOfIdent(IIdent ident)
    {
      //- Get setting of operand representation  
      IDisplaySettings displaySettings =
        (IDisplaySettings)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(IDisplaySettings));
      OperandRepresentationValues operandRepresentation = 
        displaySettings.GetSetting<OperandRepresentationValues>("OperandRepresentation", OperandRepresentationValues.FullQualified);

      IOperand ioperand = ident as IOperand;
      // Idents that are not operands get null here, so they always fall through to Display().
      string absDispString = ioperand != null ? ioperand.AbsDispString : null;

      // Display of ident as text depending on setting
      if (operandRepresentation == OperandRepresentationValues.Absolute && !string.IsNullOrEmpty(absDispString))
      {
        return absDispString;
      }
      
      return ident.Display();
    }

    private IIdent IdentFromRefID(int refID)
    {
      // A constant is returned for any refID. Any other ident is returned only when refID is above
      // zero, so zero or a negative refID gives null for non-constants. Every branch under refID >
      // 0 returns the same ident, whatever its type.
      IIdent ident = BlockEditorLogicBase.CodeBlock.IdentManager.Get(refID);
      if (ident != null)
      {
        if (ident is IConstant)
        {
          return (IConstant)ident;
        }

        if (refID > 0)
        {
          if (ident is ISimpleAccess)
          {
            return (ISimpleAccess)ident;
          }

          if (ident is ISimaticStorage)
          {
            return (ISimaticStorage)ident;
          }

          if (ident is IInterfaceAccess && ((IInterfaceAccess)ident).Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Static)
          {
            return (IInterfaceAccess)ident;
          }

          return ident;
        }
      }

      return null;
    }

    private void LogFeedbackGotoUsageNotPossible(string commandId)
    {
      // Any ID other than Right, including Left, gets the previous-usage title.
      string titleID = commandId == CommandIDRight ? 
        BlockEditorFrameFeedback.TitleIdGoToNextUsage : 
        BlockEditorFrameFeedback.TitleIdGoToPreviousUsage;

      IFeedbackBuilder feedbackBuilder = new FeedbackBuilder().SetTitle(new MultiLanguageString(titleID, typeof(FeedbackResources)))
        .SetServiceId(BlockEditorFrameFeedback.ServiceId)
        .SetMessageId(BlockEditorFrameFeedback.MessageIdSearchNotFound)
        .SetDisplayStrategy(DisplayStrategy.FeedbackView);

      IFeedback feedback = feedbackBuilder.Build();
      // The feedback uses the search-not-found message ID, is logged into the editor's working
      // context and is shown in the feedback view.
      feedback.Log(BlockEditorLogicBase.WorkingContext);
    }
  }
}
