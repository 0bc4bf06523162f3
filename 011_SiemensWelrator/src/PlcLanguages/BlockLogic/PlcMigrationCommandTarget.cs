using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.ProjectNavigation;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration;
using Siemens.Welrator.PlcLanguages.SwTarget;

using MessageCellParameters = Siemens.Automation.CommonServices.MessageCellParameters;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// CommandTarget for PLC migration. Executes commands for menu item "Projectspecific PLC Migration".
  /// </summary>
  public class PlcMigrationCommandTarget : ICommandTarget, IDlc
  {
    #region Fields

    /// <summary>
    /// Dlc Id of command dispatcher.
    /// </summary>
    private const String COMMAND_PROCESSOR_ID = "Siemens.Automation.CommonServices.CommandProcessor";

    /// <summary>
    /// Dlc Id of PLC Migration business layer.
    /// </summary>
    private const String PLC_MIG_BL_ID = "Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigrationManagerBL";

    /// <summary>
    /// Resource for Undo description of command.
    /// </summary>
    private const String UNDO_DESCRIPTION_RES_ID = "PMig_UndoDescription";

    /// <summary>
    /// ID of command for show migration dialog.
    /// </summary>
    private const String SHOW_MIG_DIALOG_COMMAND = "Hwcn.Application.ShowMigratePLCDialog";

    /// <summary>
    /// ID of command for migration from classic to plus device.
    /// </summary>
    private const String MAIN_MIGRATE_PLC_COMMAND = "Hwcn.MigrateFromClassicToPlusObject";

    /// <summary>
    /// ID of command for migration from classic to plus PLC.
    /// </summary>
    private const String MIGRATE_PLC_COMMAND = "Hwcn.MigrateFromClassicToPlusPLC";

    /// <summary>
    /// ID of command for edit an object.
    /// </summary>
    private const String EDIT_OBJECT_COMMAND = "Application.EditObject";

    /// <summary>
    /// Working context.
    /// </summary>
    private IWorkingContext m_WorkingContext;

    /// <summary>
    /// Name of the last valid migration target.
    /// </summary>
    private String m_NameOfLastMigrationTarget;
    #endregion

    #region Properties

    /// <inheritdoc/>
    public IWorkingContext WorkingContext
    {
      get
      {
        return m_WorkingContext;
      }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcMigrationCommandTarget"/> class.
    /// </summary>
    private PlcMigrationCommandTarget()
    {

    }
    #endregion

    #region Implement: IDlc

    /// <inheritdoc/>
    bool IDlc.Attach(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext;
      return true;
    }

    /// <inheritdoc/>
    void IDlc.PostAttach()
    {

    }

    /// <inheritdoc/>
    void IDlc.PreDetach()
    {

    }

    /// <inheritdoc/>
    void IDlc.Detach()
    {
      m_WorkingContext = null;
    }

    /// <inheritdoc/>
    IDlc IDlc.Clone(IWorkingContext workingContext)
    {
      return null;
    }

    /// <inheritdoc/>
    PreDetachResults IDlc.CanUnload
    {
      get
      {
        return PreDetachResults.Unload;
      }
    }

    /// <inheritdoc/>
    string IDlc.ClassName
    {
      get
      {
        return this.GetType().FullName;
      }
    }

    /// <inheritdoc/>
    IWorkingContext IDlc.WorkingContext
    {
      get
      {
        return m_WorkingContext;
      }
    }
    #endregion

    #region Implement: ICommandTarget

    /// <inheritdoc/>
    String ICommandTarget.CreateMacro(ICommand command)
    {
      return null;
    }

    /// <inheritdoc/>
    CommandResult ICommandTarget.Execute(ICommand command)
    {
      // Only the main and sub migration commands are handled; any other ID gets a result with the
      // default return code, which callers read as "not handled here".
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      CommandResult commandResult;


      switch (command.CommandID)
      {
        // migrate a classic device to plus device
        case MAIN_MIGRATE_PLC_COMMAND:

          // The main command opens no dialogs itself. It re-dispatches the sub command through the
          // processor and shows the result message from the tuple that the sub command returns.
          commandResult = ExecuteMainCommand(command);
          break;

        //      migrate a classic plc to plus plc
        case MIGRATE_PLC_COMMAND:
          // The sub command does the real work: it picks the source and target through the create
          // dialog, then runs the migration.
          commandResult = ExecuteSubCommand(command);
          break;

        //      it is not for us.
        default:
          commandResult = new CommandResult(default(CommandReturnCodes));
          break;
      }

      return commandResult;
    }

    /// <inheritdoc/>
    void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      // Undo description depends on valid target.
      MultiLanguageString description = null;
      // An undo text is only produced after a non-default return code and once a migration has
      // succeeded, because only a success sets m_NameOfLastMigrationTarget. Otherwise all three
      // descriptions come back null.
      if (command.CommandResult.ReturnCode != default(CommandReturnCodes) && !String.IsNullOrEmpty(m_NameOfLastMigrationTarget))
      {
        description = new MultiLanguageString(UNDO_DESCRIPTION_RES_ID, typeof(PlcMigrationCommandTarget), m_NameOfLastMigrationTarget);
      }

      simpleDescription = description;
      detailedDescription = description;
      tooltipText = description;
    }

    /// <inheritdoc/>
    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      return TargetUndoBehavior.Enabled;
    }

    /// <inheritdoc/>
    bool ICommandTarget.IsResponsible(ICommand command)
    {
      return IsResponsibleInternal(command);
    }

    /// <inheritdoc/>
    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      // The responsibility check runs before the null check. A null command therefore fails inside
      // IsResponsibleInternal and never reaches the ArgumentNullException below.
      if (!IsResponsibleInternal(command))
      {
        return false;
      }

      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      // The enabled state of the menu item is taken from the show-dialog command, using the same
      // selected objects. Both migrate commands are therefore enabled exactly when that dialog
      // could open.
      var commandProcessor = (ICommandProcessor)m_WorkingContext.DlcManager.Load(COMMAND_PROCESSOR_ID);
      var showMigrationDialogCommand = commandProcessor.CreateCommand(SHOW_MIG_DIALOG_COMMAND);
      showMigrationDialogCommand.CommandObjects = command.CommandObjects;

      commandProcessor.UpdateUI(updateUI, showMigrationDialogCommand);

      return true;
    }
    #endregion

    #region Internal

    /// <summary>
    /// Migrate source plc to destination plc.
    /// </summary>
    /// <param name="sourcePlc">Source plc for migration.</param>
    /// <param name="targetPlc">Target plc for migration.</param>
    /// <param name="dlcManager">Dlc manager.</param>
    /// <param name="processor">Command processor.</param>
    /// <param name="workingContext">Working context.</param>
    /// <returns>Command result. <seealso cref="VelvoTroMigrationResult"/></returns>
    internal CommandResult MigratePlc(ICoreObject sourcePlc, ICoreObject targetPlc, IDlcManager dlcManager, ICommandProcessor processor, IWorkingContext workingContext)
    {
      // Show initial dialog with security advisor information.
      if (!ShowInitDialog(dlcManager))
      {
        // Cancelling the security notice stops the migration before the configuration dialog or
        // any model change.
        return new CommandResult(CommandReturnCodes.Canceled);
      }

      // Show migration configuration dialog.
      var migrationConfigurationDialog = new MigrationConfigurationDialog(workingContext);
      DialogResult migrationConfigurationDialogResult = migrationConfigurationDialog.Show();
      if (migrationConfigurationDialogResult != DialogResult.OK)
      {
        return new CommandResult(CommandReturnCodes.Canceled);
      }

      // Compute excluded instruction categories based on configuration.
      var excludedInstructionCategories = new List<InstructionCategory>() { migrationConfigurationDialog.UseDecentralHardware? InstructionCategory.UseDecentralPeripheral : InstructionCategory.UseDecentralHardware };
      
      
      // Do migration of source plc to target plc
      VelvoTroMigrationResult migrationResult = MigratePlc(sourcePlc, targetPlc, excludedInstructionCategories);

      // evaluate migration result
      var commandResult = new CommandResult()
      {
        ReturnValue = Tuple.Create(migrationResult, targetPlc.GetName())
      };

      // The result tuple is set whatever the outcome, so the main command can pick the right end
      // message even for a cancelled or unmet run. Its shape must stay Tuple<VelvoTroMigrationResult,
      // string>, or the main command shows nothing.
      if (migrationResult.ReturnCode == PlcMigrationReturnCode.Success)
      {
        commandResult.ReturnCode = CommandReturnCodes.Success;
        // Stored only on success; GetDescription uses it for the undo text.
        m_NameOfLastMigrationTarget = targetPlc.GetName();

        // Edit new created object.
        var editObjectCommand = processor.CreateCommand(EDIT_OBJECT_COMMAND);
        editObjectCommand.CommandObjects = new List<Object>() { targetPlc };
        // Opening the new target in its editor is a separate command run after success. Any
        // failure in it is not reflected in this result.
        processor.Execute(editObjectCommand);
      }
      else
      {
        // Every return code except Success maps to Canceled here, including RequirementsNotMeet.
        commandResult.ReturnCode = CommandReturnCodes.Canceled;
      }
      
      return commandResult;
    }
    #endregion

    #region Private

    /// <summary>
    /// Migrate source plc to destination plc.
    /// <see cref="PlcMigrationManagerBL.MigratePlc"/>
    /// </summary>
    /// <returns></returns>
    private VelvoTroMigrationResult MigratePlc(ICoreObject sourcePlc, ICoreObject targetPlc, IList<InstructionCategory> excludedInstructionCategories)
    {
      // The business layer is loaded on each call, not cached. It needs an attached working
      // context, because Detach sets m_WorkingContext to null.
      var manager = (VelvoTroMigrationManagerBL)m_WorkingContext.DlcManager.Load(PLC_MIG_BL_ID);
      VelvoTroMigrationResult result = manager.MigratePlc(sourcePlc, targetPlc, excludedInstructionCategories);
      return result;
    }

    /// <summary>
    /// Checks if the given <paramref name="command"/> command can be executed with this target.
    /// </summary>
    /// <param name="command">Command.</param>
    /// <returns>True if command can be processed.</returns>
    private static Boolean IsResponsibleInternal(ICommand command)
    {
      // Reads CommandID without a null check, so a null command throws NullReferenceException
      // here.
      return (command.CommandID == MAIN_MIGRATE_PLC_COMMAND || command.CommandID == MIGRATE_PLC_COMMAND);
    }

    /// <summary>
    /// Execute command MAIN_MIGRATE_PLC_COMMAND
    /// </summary>
    /// <param name="command">Command.</param>
    /// <returns></returns>
    private CommandResult ExecuteMainCommand(ICommand command)
    {
      var commandProcessor = (ICommandProcessor)m_WorkingContext.DlcManager.Load(COMMAND_PROCESSOR_ID);

      // migrate a classic device to plus device

      //      
      // Checks.
      //      

      // Check we need source plc
      if (command.CommandObjects == null || command.CommandObjects.Count != 1)
      {
        // Exactly one selected object is required; zero or several cancel the command without any
        // message.
        return new CommandResult(CommandReturnCodes.Canceled);
      }

      //      get the source device user item
      var sourcePlc = ((IServiceProvider) command.CommandObjects[0]).GetService(typeof(ICoreObject)) as ICoreObject;
      // A first object that isn't an ICoreObject provider yields a null source here. A
      // non-IServiceProvider object throws InvalidCastException instead.
      return MigratePlc(sourcePlc, command.WorkingContext.DlcManager, commandProcessor, command.WorkingContext);
    }

    /// <summary>
    /// Excecute command MIGRATE_PLC_COMMAND
    /// </summary>
    /// <param name="command">Command.</param>
    /// <returns>Command result.</returns>
    private CommandResult ExecuteSubCommand(ICommand command)
    {
      //      
      // Checks.
      //      

      // Check we need null command objects
      if (command.CommandObjects == null || command.CommandObjects.Count != 1)
      {
        // Exactly one selected object is required, the same rule as in ExecuteMainCommand.
        return new CommandResult(CommandReturnCodes.Canceled);
      }

      var commandProcessor = (ICommandProcessor)command.WorkingContext.DlcManager.Load(COMMAND_PROCESSOR_ID);

      ICoreObject sourcePlc;
      ICoreObject targetPlc;
      if (!ShowCreatePlcDialog(commandProcessor, command, out sourcePlc, out targetPlc))
      {
        return new CommandResult(CommandReturnCodes.Canceled);
      }

      //      
      // Now we have the source and target plc.
      //      
      return MigratePlc(sourcePlc, targetPlc, command.WorkingContext.DlcManager, commandProcessor, command.WorkingContext);
    }

    /// <summary>
    /// Migrate source plc object to a new created target plc object.
    /// </summary>
    /// <param name="sourcePlc">SAource plc.</param>
    /// <param name="dlcManager">Dlc manager.</param>
    /// <param name="processor">Command processor.</param>
    /// <param name="workingContext">Working context.</param>
    /// <returns></returns>
    private static CommandResult MigratePlc(ICoreObject sourcePlc, IDlcManager dlcManager, ICommandProcessor processor, IWorkingContext workingContext)
    {
      //      create a command to migrate classic PLC to plus PLC
      var migratePlcCommand = processor.CreateCommand(MIGRATE_PLC_COMMAND);

      //      set the source PLC as object of the command
      migratePlcCommand.CommandObjects = new List<ICoreObject>() { sourcePlc };

      //      execute the command to create the new PLC
      CommandResult commandResult = processor.Execute(migratePlcCommand).CommandResult;

      {
        // Evaluate the command result.
        var commandReturnValue = commandResult.ReturnValue as Tuple<VelvoTroMigrationResult, string>;
        // Without the expected tuple, for example when the sub command cancelled in a dialog, no
        // end message is shown. Success is still returned.
        if (commandReturnValue != null)
        {
          VelvoTroMigrationResult migrationResult = commandReturnValue.Item1;
          String targetPlcName = commandReturnValue.Item2;

          String resultMessageId;
          // Return codes other than the three handled here show no message.
          switch (migrationResult.ReturnCode)
          {
            case PlcMigrationReturnCode.Success:

              // Select result dialog identifier corresponding to error case.
              switch (migrationResult.ErrorState)
              {
                case PlcMigrationErrorState.Warnings:
                  resultMessageId = "PMig_Msg_PlcMigrationEnds_Warnings";
                  break;
                case PlcMigrationErrorState.Errors:
                // Errors and fatal errors share one message, even though the return code is
                // Success.
                case PlcMigrationErrorState.FatalErrors:
                  resultMessageId = "PMig_Msg_PlcMigrationEnds_Errors";
                  break;

                default:
                  resultMessageId = "PMig_Msg_PlcMigrationEnds_Errorless";
                  break;
              }

              ShowEndDialog(resultMessageId, migrationResult.LogFilename, sourcePlc.GetName(), targetPlcName, workingContext);
              break;

            case PlcMigrationReturnCode.RequirementsNotMeet:
              // ShowRequirementsDialog throws when the log file name is null or empty, so this
              // result must always carry a log.
              ShowRequirementsDialog(dlcManager, migrationResult.LogFilename, workingContext);
              break;

            case PlcMigrationReturnCode.Cancelled:
              ShowEndDialog("PMig_Msg_PlcMigrationEnds_Canceled", migrationResult.LogFilename, sourcePlc.GetName(), targetPlcName, workingContext);
              break;
          }
        }
      }

      //      return value of this method means "we are responsible".
      return new CommandResult(CommandReturnCodes.Success);
    }

    /// <summary>
    /// Show create plc dialog.
    /// </summary>
    /// <param name="processor">Command processor.</param>
    /// <param name="command">Input command.</param>
    /// <param name="sourcePlc">Created source plc from command result.</param>
    /// <param name="targetPlc">Created target plc from command result.</param>
    /// <returns>True, if the dialog return values are valid.</returns>
    private static Boolean ShowCreatePlcDialog(ICommandProcessor processor, ICommand command, out ICoreObject sourcePlc, out ICoreObject targetPlc)
    {
      sourcePlc = null;
      targetPlc = null;

      // Show migration dialog.
      ICommand createPlcCommand = processor.CreateCommand(SHOW_MIG_DIALOG_COMMAND);
      createPlcCommand.CommandObjects = command.CommandObjects;
      processor.Execute(createPlcCommand);
      // A cancelled or failed dialog leaves both outs null and returns false.
      if (createPlcCommand.CommandResult.ReturnCode != CommandReturnCodes.Success)
      {
        return false;
      }

      // check: return value of show create dialog command (after migrate plc command), there are two controller object.
      var createPlcResultObjects = (ICoreObject[])createPlcCommand.CommandResult.ReturnValue;
      // The dialog must return exactly two non-null controller targets, source first and target
      // second. A ReturnValue that isn't an ICoreObject[] throws InvalidCastException in the cast
      // above.
      if(createPlcResultObjects.Length != 2 ||
         createPlcResultObjects[0] == null || createPlcResultObjects[1] == null ||
         !createPlcResultObjects[0].IsTypeOf(Automation.DomainModel.ControllerTargetData.FullName) ||
         !createPlcResultObjects[1].IsTypeOf(Automation.DomainModel.ControllerTargetData.FullName))
      {
        return false;
      }

      // Now we have the source and target plc.
      sourcePlc = createPlcResultObjects[0];
      targetPlc = createPlcResultObjects[1];
      return true;
    }

    /// <summary>
    /// Show dialog with security advisor informations and a "more" button with an input parameters
    /// for online help. This informations are shown anytime.
    /// </summary>
    /// <param name="dlcManager">Dlc manager.</param>
    /// <returns>True to continue migration.</returns>
    private static bool ShowInitDialog(IDlcManager dlcManager)
    {
      bool continueMigration = true;
      
      var feedbackService = (IFeedbackService)dlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
      IFeedbackContext feedbackContext = feedbackService.DefaultContext;
      // The shared default context's title is changed for this message and restored at the end. If
      // Log throws, the override stays in place.
      MultiLanguageString savedTitleMultiLanguageString = feedbackContext.TitleMultiLanguageString;
      MultiLanguageString titleMultiLanguageString = new MultiLanguageString("PMig_Msg_SecurityAdvTitle", typeof(PlcMigrationCommandTarget));
      feedbackContext.TitleMultiLanguageString = titleMultiLanguageString;
      
      MessageCellParameters parameters = null;
      // Help is optional: without the help service, or with its UI disabled, the notice shows
      // without the "More..." link.
      var helpService = (IHelpService)dlcManager.Load("Siemens.Automation.OnlineHelp.HelpServiceDlc", false);
      if(helpService != null && helpService.HelpUIEnabled)
      {
        // construct the parameters to show a "More..." button.
        var dataContainer = new HelpLinkLabelDataContainer(helpService,
          new MultiLanguageString("PMig_Msg_More", typeof(PlcMigrationCommandTarget)),
          "ProgPLCMigration15",
          100);
        var linkLabel = new MessageCellUILinkLabel(dataContainer);
        parameters = new MessageCellParameters(null, new object[] { linkLabel });

      }
      
      IMessageCell messageCell = feedbackContext.Log("Siemens.Welrator.Lang.BlockLogic.PlcMigration.Feedback",
                                        "PMig_Wrn_SecurityAdvHeader",
                                        DisplayStrategy.SystemMessageBox,
                                        parameters);
      // Only an explicit Cancel stops the run; any other confirmation result continues it.
      if (messageCell.ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Cancel)
        continueMigration = false;
      
      feedbackContext.TitleMultiLanguageString = savedTitleMultiLanguageString;

      return continueMigration;
    }
    
    /// <summary>
    /// Show end dialog.
    /// </summary>
    /// <param name="resultMessageId">Message identifier.</param>
    /// <param name="logFilename">Migration log filename.</param>
    /// <param name="sourcePlcName">Name of source plc.</param>
    /// <param name="destinationPlcName">Name of destination plc.</param>
    /// <param name="workingContext">Working context.</param>
    private static void ShowEndDialog(String resultMessageId, String logFilename, String sourcePlcName, String destinationPlcName, IWorkingContext workingContext)
    {
      // With no log file no end message appears at all, because the message always carries a log
      // link.
      if (String.IsNullOrEmpty(logFilename))
      {
        return;
      }

      var feedbackService = (IFeedbackService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
      IFeedbackContext feedbackContext = feedbackService.DefaultContext;
      MultiLanguageString savedTitleMultiLanguageString = feedbackContext.TitleMultiLanguageString;
      feedbackContext.TitleMultiLanguageString = new MultiLanguageString("PMig_Msg_PlcMigration_Caption", typeof(PlcMigrationCommandTarget));

      MessageCellUILinkLabel logLink = CreateLogLink(logFilename, workingContext);

      var parameters = new MessageCellParameters(null, sourcePlcName, destinationPlcName, logLink);
      feedbackContext.Log("Siemens.Welrator.Lang.BlockLogic.PlcMigration.Feedback", resultMessageId, DisplayStrategy.SystemMessageBox, parameters);
      feedbackContext.TitleMultiLanguageString = savedTitleMultiLanguageString;
    }

    /// <summary>
    /// Show requirements dialog.
    /// </summary>
    /// <param name="dlcManager">Dlc manager.</param>
    /// <param name="logFilename">Migration log filename.</param>
    /// <param name="workingContext">Working context.</param>
    private static void ShowRequirementsDialog(IDlcManager dlcManager, String logFilename, IWorkingContext workingContext)
    {
      var feedbackService = (IFeedbackService)dlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
      IFeedbackContext feedbackContext = feedbackService.DefaultContext;
      MultiLanguageString saveTitleMultiLanguageString = feedbackContext.TitleMultiLanguageString;
      var titleMultiLanguageString = new MultiLanguageString("PMig_Msg_PlcMigration_Caption", typeof(PlcMigrationCommandTarget));
      feedbackContext.TitleMultiLanguageString = titleMultiLanguageString;

      // The title is already overridden when this throws, so the previous title is not restored on
      // that path.
      if (String.IsNullOrEmpty(logFilename))
      {
        throw new ArgumentNullException("logFilename");
      }
      MessageCellUILinkLabel logLink = CreateLogLink(logFilename, workingContext);

      var parameters = new MessageCellParameters(null, logLink);
      feedbackContext.Log("Siemens.Welrator.Lang.BlockLogic.PlcMigration.Feedback", "PMig_Msg_PreCondition", DisplayStrategy.SystemMessageBox, parameters);
      feedbackContext.TitleMultiLanguageString = saveTitleMultiLanguageString;
    }

    /// <summary>
    /// Create a link for log file.
    /// </summary>
    /// <param name="logFilename">Migration log filename.</param>
    /// <param name="workingContext">Working context.</param>
    /// <returns>Message cell for UI.</returns>
    private static MessageCellUILinkLabel CreateLogLink(String logFilename, IWorkingContext workingContext)
    {
      // Create a link label for the log file. ResourceID is something unique
      // for this text.
      var labelText = new MultiLanguageString("PMig_Msg_MigrationLog", typeof(PlcMigrationCommandTarget));
      // The link text comes from one fixed resource; only the target file differs between links.
      var dataContainer = new PersistenceLogFileLinkLabelDataContainer(logFilename, labelText, workingContext);
      return new MessageCellUILinkLabel(dataContainer);
    }
    #endregion
  }
}
