using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    ///   Manages the <c>GotoDeviceView</c> command
    /// </summary>
    internal class GotoDevice : ICommandTarget
    {
        #region Fields

        /// <summary>
        ///   The Id used for this command
        /// </summary>
        public const string CommandID = "IECPL.BlockEditorFrame.GotoDeviceView";

        /// <summary>
        ///     required services
        /// </summary>
        private readonly IRequiredServices m_Services;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GotoDevice"/> class.
        /// </summary>
        public GotoDevice(IRequiredServices requiredServices)
        {
            if (requiredServices == null)
            {
                throw new ArgumentNullException("requiredServices");
            }

            m_Services = requiredServices;
        }
        #endregion

        #region ICommandTarget

        /// <summary>
        /// Determines whether this command is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>true as this command is responsible for every command</returns>
        public bool IsResponsible(ICommand command)
        {
            // This target claims every command, so whether it acts is decided by Execute and
            // UpdateCommandUI finding a tag.
            return true;
        }

        /// <summary>
        ///   Executes the specified command in order to step forward the command.
        /// </summary>
        /// <param name="command">Relayed command.</param>
        /// <returns>Command execution result.</returns>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                // A null command gives NotHandled instead of an exception, unlike the other
                // command targets in this folder.
                return CommandResults.NotHandled();
            }

            ICoreObject tag = TryGetTagOfFocusedIdent();
            if (tag == null)
            {
                return CommandResults.NotHandled();
            }

            // The request is relayed under the GotoDevice id with the tag as its only command
            // object, which matches what GotoDeviceCore accepts.
            ICommand hwcnCommand = CreateRelayCommand(
                command,
                tag);

            ICommand executedCmd = m_Services.CommandProcessor.Execute(hwcnCommand);
            // The relayed command's own result is returned, so a NotHandled from the receiving
            // target reaches the caller.
            return executedCmd.CommandResult;
        }

        /// <summary>
        ///   Updates the command UI.
        /// </summary>
        /// <param name="command">Command which has to be updated.</param>
        /// <param name="updateUI">Updated command.</param>
        /// <returns>Indicates whether this command is responsible for the updating of the UI.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null || updateUI == null)
            {
                return false;
            }

            ICoreObject tag = TryGetTagOfFocusedIdent();
            if (tag != null)
            {
                // When a tag exists, the enabled state comes entirely from the processor's answer
                // for the relayed command.
                ICommand hwcnCommand = CreateRelayCommand(command, tag);

                m_Services.CommandProcessor.UpdateUI(updateUI, hwcnCommand);
            }
            else
            {
                // Without a usable tag the entry is disabled but still reported as handled, so no
                // other target updates it.
                updateUI.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Gets the undo behavior
        /// </summary>
        /// <param name="command">Command for which we need the undo behavior</param>
        /// <returns>The <see cref="Siemens.Automation.CommonServices.TargetUndoBehavior">undo behavior</see>
        /// </returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Ignored;
        }

        /// <summary>
        /// Returns the macro
        /// </summary>
        /// <param name="command">Command for which we need macro</param>
        /// <returns>Always null.</returns>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        ///   Retrieves the description
        /// </summary>
        /// <param name="command">Command for which we need the description</param>
        /// <param name="simpleDescription">Command description</param>
        /// <param name="detailedDescription">Command detail description</param>
        /// <param name="tooltipText">Command tooltip text.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates the relay command routed to the HWCN.
        /// </summary>
        /// <param name="oldCommand">The old command.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>Command for the HWCN</returns>
        private ICommand CreateRelayCommand(ICommand oldCommand, ICoreObject tag)
        {
            ICommand hwcnCommand = m_Services.CommandProcessor.CreateCommand(
                                           "IECPL.BlockEditorFrame.GotoDevice",
                                           new List<object> { tag },
                                           oldCommand.Arguments);

            hwcnCommand.WorkingContext = oldCommand.WorkingContext;
            hwcnCommand.ContextObject = oldCommand.ContextObject;

            return hwcnCommand;
        }

        /// <summary>
        /// Returns the tag behind the identifier under focus, or null when no identifier has focus,
        /// it is not a valid simple access, or it is not in an input or output byte range.
        /// </summary>
        private ICoreObject TryGetTagOfFocusedIdent()
        {
            int ident = m_Services.BlockEditorControlBase.GetFocusedIdent();
            // Focused idents are positive; zero or a negative value is treated as nothing focused.
            if (ident <= 0)
            {
                return null;
            }

            ISimpleAccess simpleAccess = m_Services.IdentManager.Get(ident) as ISimpleAccess;

            if (simpleAccess == null || !simpleAccess.IsValid())
            {
                return null;
            }

            // get tag
            OperandRange range = simpleAccess.Range;
            if ((range == OperandRange.IB) ||
                (range == OperandRange.QB) ||
                (range == OperandRange.PIB) ||
                (range == OperandRange.PQB))
            {
                return TryGetTagCoreObject(simpleAccess);
            }

            return null;
        }

        private ICoreObject TryGetTagCoreObject(ISimpleAccess simpleAccess)
        {
            ICoreObject tag = simpleAccess.TagRef;
            // Tags that are deleted or are still being deleted are skipped, so no navigation
            // starts on an object that is being removed.
            if ((tag == null) || (tag.IsDeleted) || (tag.IsDeleting))
            {
                return null;
            }

            return tag;
        }

        #endregion

        /// <summary>
        /// Supplies the editor control, ident manager and command processor that GotoDevice reads
        /// on each call.
        /// </summary>
        internal interface IRequiredServices
        {
            IBlockEditorControlBase BlockEditorControlBase { get; }
            IIdentManagerExternal IdentManager { get; }
            ICommandProcessor CommandProcessor { get; }
        }
    }
}
