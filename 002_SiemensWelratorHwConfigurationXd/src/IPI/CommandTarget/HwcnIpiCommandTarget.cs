/*
 * Acts as a command target that answers only two device-proxy command IDs and forwards each one to
 * a matching application command. PostAttach loads the command processor, and UpdateCommandUI,
 * Execute and GetCommand all use it, so PostAttach must run before any command is handled. For
 * both UI updates and execution, GetApplicationCommandId maps the incoming ID and GetCommand asks
 * the processor to create the application command. The processor then updates the UI for that
 * command or executes it. Undo, macros and descriptions are not provided.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.CommandTarget
{
    internal class HwcnIpiCommandTarget : DlcBase, ICommandTarget
    {
        #region Command Info
        /// <summary>
        /// Hwcn IPI initialize device command id to be executed
        /// </summary>
        const string HwcnInitializeCommandId = "Hwcn.IPI.InitializeDeviceProxy";

        /// <summary>
        /// Hwcn IPI update device command id to be executed
        /// </summary>
        const string HwcnUpdateCommandId = "Hwcn.IPI.UpdateDeviceProxy";

        /// <summary>
        /// Application IPI initialize device command id to be executed
        /// </summary>
        const string ApplicationInitializeCommandId = "Application.IPI.InitializeDeviceProxy";

        /// <summary>
        /// Application IPI update device command id to be executed
        /// </summary>
        const string ApplicationUpdateCommandId = "Application.IPI.UpdateDeviceProxy";
        #endregion

        /// <summary>
        /// Holds the instance of Command Processor
        /// </summary>
        private ICommandProcessor m_CommandProcessor;
        
        /// <summary>
        /// the postattach method
        /// </summary>
        public override void PostAttach()
        {
            // Every later call to UpdateCommandUI, Execute or GetCommand dereferences this field,
            // so it stays null until attach has happened.
            m_CommandProcessor = WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            base.PostAttach();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The clone starts with no command processor and gets one only when its own PostAttach
            // runs.
            return new HwcnIpiCommandTarget();
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Matching is exact and case-sensitive through string.Equals, and the application IDs
            // are not claimed by this target.
            return command.CommandID.Equals(HwcnInitializeCommandId) || command.CommandID.Equals(HwcnUpdateCommandId);
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }
            // A command with no objects is left to other targets by returning false, before its ID
            // is even examined.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                return false;
            }
            if (command.CommandID.Equals(HwcnInitializeCommandId) || command.CommandID.Equals(HwcnUpdateCommandId))
            {
                // Only the first command object is checked. If its container's position number is
                // anything other than 0, the command is shown disabled and counted as handled
                // without consulting the application command.
                if (AttributeUtilities.GetPositionNumber(NavigationUtilities.GetContainer(command.CommandObjects[0] as ICoreObject)) != 0)
                {
                    updateUi.Enabled = false;
                    return true;
                }
                // Otherwise the enabled state and other UI fields come from the application
                // command. For example, Hwcn.IPI.UpdateDeviceProxy defers to
                // Application.IPI.UpdateDeviceProxy.
                ICommand applicationCommand = GetCommand(command.CommandID);
                m_CommandProcessor.UpdateUI(updateUi, applicationCommand);
                return true;
            }
            return false;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (command.CommandID.Equals(HwcnInitializeCommandId) || command.CommandID.Equals(HwcnUpdateCommandId))
            {
                ICommand applicationCommand = GetCommand(command.CommandID);
                m_CommandProcessor.Execute(applicationCommand);
                // The result reported back is the one stored on the created application command
                // after the processor has executed it.
                return applicationCommand.CommandResult;
            }
            // Unrecognised IDs are reported as Ok without any work being done.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None; // transient command cannot be undone
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // All three texts are empty multi-language strings rather than null.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
        }

        /// <summary>
        /// Gets the application command for given Hwcn command id.
        /// </summary>
        /// <param name="commandId">Hwcn command ID.</param>
        /// <returns>Instance of ICommand.</returns>
        private ICommand GetCommand(string commandId)
        {
            var applicationcommandId = GetApplicationCommandId(commandId);
            return m_CommandProcessor.CreateCommand(applicationcommandId);
        }

        /// <summary>
        /// Gets the Application command ID.
        /// </summary>
        /// <param name="commandId">Command Id.</param>
        /// <returns>Application command ID.</returns>
        private string GetApplicationCommandId(string commandId)
        {
            // Callers in this class only pass the two Hwcn IDs, so the null return for any other
            // ID is not reached from here.
            if (commandId.Equals(HwcnInitializeCommandId))
            {
                return ApplicationInitializeCommandId;
            }
            if (commandId.Equals(HwcnUpdateCommandId))
            {
                return ApplicationUpdateCommandId;
            }
            return null;
        }
    }
}
