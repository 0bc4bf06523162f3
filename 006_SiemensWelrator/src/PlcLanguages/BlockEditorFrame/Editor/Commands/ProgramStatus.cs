using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Program Status
    /// </summary>
    public class ProgramStatus : CommandBase, IServiceProvider
    {
        /// <summary>
        /// Command ID
        /// </summary>
        public const string CommandID = "Application.ProgramStatus";

        /// <summary>
        /// Provides AccessControl information
        /// </summary>
        private readonly IAcpMappingProvider m_AcpMappingProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramStatus" /> class.
        /// </summary>
        /// <param name="logic">The editor logic.</param>
        public ProgramStatus(IBlockEditorLogic logic)
            : base(logic)
        {
            // The mapping provider calls back into GetAcpOperationInfo, so access control learns
            // which operation this command needs; GetService hands it out.
            m_AcpMappingProvider = AcpMappingProviderFactory.Create(GetAcpOperationInfo);
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>
        /// A command result as result of this execution
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            // The control is read before the toggle so the toolbar can be refreshed afterwards; it
            // may be null, in which case only the monitoring state changes.
            IBlockEditorControlBase beControl = BlockEditorLogicBase.BlockEditorControlBase;
            // The running flag decides the direction of the toggle, so one command both starts and
            // stops monitoring.
            bool isProgramStatusRunning = BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning;
            if (isProgramStatusRunning)
            {
                StopProgramStatus();
            }
            else
            {
                StartProgramStatus();
            }

            if (beControl != null)
            {
                beControl.UpdateToolbar();
            }

            return new CommandResult(CommandReturnCodes.ExecutionSuccessful);
        }

        /// <summary>
        ///  Returns the undo behavior of the specified command.
        /// </summary>
        /// <param name="command">Command to get the undo behavior for.</param>
        /// <returns>The undo behavior of the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndoUnit;
        }

        /// <summary>
        /// Checks the presence of the specified command.
        /// If the command is available in the command tree the command is responsible.
        /// This means that this manager is responsible for executing the command.
        /// </summary>
        /// <param name="command">Name of the command.</param>
        /// <returns>
        ///   <c>true</c> if the command is responsible; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            return string.Equals(command.CommandID, CommandID);
        }

        /// <summary>
        /// Updates the state of the command UI
        /// </summary>
        /// <param name="command">Command with command arguments for updating command UI</param>
        /// <param name="updateUI">NameObjectCollection containing the update data</param>
        /// <returns>
        /// True if the status of the corresponding controls (e.g. ToolbarButton) was changed,
        /// false otherwise.
        /// </returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // Without an online manager there is nothing to monitor, so the UI is left untouched
            // and false reports no change.
            if (BlockEditorLogicBase.OnlineManager == null)
            {
                return false;
            }

            updateUI.Checked = BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning;

            // While monitoring runs the button must stay enabled so the user can always stop it,
            // whatever the other checks would say.
            if (BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning)
            {
                updateUI.Enabled = true;
                return true;
            }

            updateUI.Enabled = true;

            // Editor must be opened in the online mode
            if (updateUI.Enabled && BlockEditorLogicBase.KindOfBlock != BlockKind.OfflineProject)
            {
                updateUI.Enabled = false;
            }

            ICodeBlock codeBlock = BlockEditorLogicBase.CodeBlock;
            if (codeBlock != null)
            {

                // Test for know-how protection way
                if (updateUI.Enabled)
                {
                    // A know-how protected block cannot be monitored, so the button is disabled.
                    updateUI.Enabled = !codeBlock.IsKnowHowProtectionActive(false);
                }

                // Test on debug information on block
                IDebugBlockInformation debugBlockInformation = codeBlock.DebugBlockInformation;
                // Missing debug information leaves the state unchanged; only present but empty
                // debug information disables the button.
                if (updateUI.Enabled && debugBlockInformation != null)
                {
                    updateUI.Enabled = !debugBlockInformation.IsEmpty;
                }
            }

            // Disable the Program Status if no device object is available or the device is Stopped
            IOnlineDevice device = BlockEditorLogicBase.OnlineManager.Device;
            // A null device skips this check and leaves the button enabled; a Connected or
            // Changing device disables it, any other state keeps it.
            if (updateUI.Enabled && device != null)
            {
                ConnectionState connectionState = device.ConnectionState;

                switch (connectionState)
                {
                    case ConnectionState.Connected:
                    case ConnectionState.Changing:
                        updateUI.Enabled = false;
                        break;

                    default:
                        break;
                }
            }

            // Disable the first program status startup on device if the last job onCPU is
            // a Consistency Check or a Reference Comparison with result Unknown
            // (CPU is busy) or a Consistency Check or Reference Comparison with a result
            // different from Unknown and a determined accuracy is already shown by the "Start online program status"
            // command but STEP 7 did not yet show the result of this job.
            if (device != null && device.IsOnline)
            {
                IOfflineOnlineStatus onlineComparer = BlockEditorLogicBase.OnlineManager.OnlineComparer;

                if (updateUI.Enabled && onlineComparer != null)
                {
                    updateUI.Enabled = onlineComparer.StatusDetails.IsStatusPossible;
                }
            }

            IOnlineInterlock onlineInterlock = BlockEditorLogicBase.OnlineInterlock;
            if (updateUI.Enabled && onlineInterlock != null)
            {
                updateUI.Enabled = onlineInterlock.ProgramStatusCanBeStarted();
            }

            // Returns true even when the button ends up disabled, since Checked and Enabled were
            // always written.
            return true;
        }

        /// <summary>
        /// Gets the service of the specified service type.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>
        /// An object that implements the type of service; null if the service type is not implemented.
        /// </returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return m_AcpMappingProvider;
            }
            return null;
        }

        /// <summary>
        /// Create an empty <see cref="IFeedback"/> object which have to be configured.
        /// Created for testability reason, so it can be overridden by tests.
        /// </summary>
        /// <returns>Empty instance of a <see cref="IFeedback"/> object</returns>
        protected virtual IFeedbackBuilder CreateFeedbackBuilder()
        {
            return new FeedbackBuilder();
        }

        /// <summary>
        /// Start Program Status on the CPU for one block.
        /// </summary>
        private void StartProgramStatus()
        {
            // Process the checks before ProgramStatus can start
            // Process a global DataBlock check of all dependent blocks
            bool checkResult = BlockEditorLogicBase.OnlineManager.CheckBeforeProgramStatus();

            // When the pre-checks fail nothing is started and the global monitoring flag stays as
            // it was.
            if (checkResult)
            {
                // Reset the flag for monitoring of overshot
                BlockEditorLogicBase.OnlineManager.ResetIgnorePossibleCycleTimeViolation();

                BlockEditorLogicBase.OnlineManager.StartProgramStatus();
                BlockEditorLogicBase.OnlineManager.IsGlobalMonitoringOn = true;
            }
        }

        /// <summary>
        /// Stop Program Status on the CPU for all blocks who has started program status.
        /// </summary>
        private void StopProgramStatus()
        {
            // The following flag tells if the last job of the CPU was monitoring
            bool lastMonitoringJobOnCpu = BlockEditorLogicBase.OnlineManager.IsLastJobOnCPU;

            // prepare shutdown of Monitoring Workspace in all BLEs
            BlockEditorLogicBase.OnlineManager.IsGlobalMonitoringOn = false;
            BlockEditorLogicBase.OnlineManager.StopProgramStatus(ProgramStatusChangedReason.UserStop);

            // It is necessary to reset the flag AfterDwPo
            BlockEditorLogicBase.OnlineManager.ResetAutomaticProgramStatus();

            // If this is the last BlockEditor which is ProgramState, you can go offline by asking the user
            int numberOfBlocksWithSleepingState = BlockEditorLogicBase.OnlineManager.NumberOfBlocksWithSleepingProgramStatus;
            // Going offline is offered only when this was the last monitoring job and no other
            // block has a sleeping program status, so other editors are not cut off.
            if (lastMonitoringJobOnCpu && numberOfBlocksWithSleepingState == 0)
            {
                IFeedbackBuilder goOnlineBuilder =
                    CreateFeedbackBuilder()
                        .SetTitle(new MultiLanguageString("Msg_AskGoOffline_Title", typeof(FeedbackResources)))
                        .SetServiceId(BlockEditorFrameFeedback.ServiceId)
                        .SetMessageId(BlockEditorFrameFeedback.MessageIdAskToGoOffline)
                        .SetDisplayStrategy(DisplayStrategy.ShowMessageAndLogMessage);

                IFeedback goOffline = goOnlineBuilder.Build();

                IMessageCell logMessage = goOffline.Log(BlockEditorLogicBase.WorkingContext);
                // Only an explicit Yes goes offline; any other answer keeps the connection.
                if (logMessage.ConfirmationResult == FeedbackService.ConfirmationResult.Yes)
                {
                    BlockEditorLogicBase.OnlineManager.GoOffline();
                }
            }
        }

        #region ACP

        /// <summary>
        /// Gets the ACP operation information.
        /// </summary>
        /// <param name="command">The command.</param>
        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            List<AcpOperationInfo> acpInfos = new List<AcpOperationInfo>();

            if (command.CommandID != CommandID)
            {
                return acpInfos;
            }

            AcpRootObject rootObject;
            // Without a code block no root object exists, and an empty list means no operation is
            // checked.
            if (TryGetRootObject(out rootObject) == false)
            {
                return acpInfos;
            }

            // Monitoring is authorized through the "MonitorOnlineValues" operation on the code
            // block's root object.
            AcpOperation operation = new AcpOperation("MonitorOnlineValues", null);
            acpInfos.Add(new AcpOperationInfo(rootObject, operation));

            return acpInfos;
        }

        /// <summary>
        /// Tries to generate an ACP root object for the current code block
        /// </summary>
        /// <param name="rootObject">The AcpRootObject.</param>
        /// <returns>A value indicating whether the ACP root object was successfully generated</returns>
        private bool TryGetRootObject(out AcpRootObject rootObject)
        {
            // The out value is set first so callers get Empty on every false path.
            rootObject = AcpRootObject.Empty;

            var codeBlock = BlockEditorLogicBase?.CodeBlock;

            if (codeBlock == null)
            {
                return false;
            }

            IAcpRootObjectProvider rootObjectProvider = AcpRootObjectProviderFactory.Create("Siemens.Welrator.Lang.CodeBlock.*");
            return rootObjectProvider.TryGetAcpRootObject(out rootObject);
        }

        #endregion
    }
}
