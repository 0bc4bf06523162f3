using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;

using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

using System.Collections.Generic;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Change call environment
    /// </summary>
    class ChangeCallEnvironment : CommandBase, IServiceProvider
    {
        /// <summary>
        /// Access-control mapping exposed through GetService; it is built once per instance and
        /// evaluated lazily through GetAcpOperationInfo.
        /// </summary>
        private readonly IAcpMappingProvider m_AcpMappingProvider;
        internal const string CommandIDChangeCallEnvironment = "IECPL.BlockEditorFrame.ShowFrame.ChangeCallEnvironment";

        /// <summary>
        /// Initializes a new instance of the ChangeCallEnvironment class.
        /// </summary>
        /// <param name="editorLogic">IBlockEditorLogic</param>
        public ChangeCallEnvironment(IBlockEditorLogic editorLogic)
            : base(editorLogic)
        {
            m_AcpMappingProvider = AcpMappingProviderFactory.Create(GetAcpOperationInfo);
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="command">ICommand</param>
        /// <returns>CommandResult</returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                // A null command is reported as unhandled here instead of throwing, unlike the
                // other methods in this file.
                return new CommandResult(CommandReturnCodes.Unhandled);
            }

            // Without an online manager the trigger-condition dialog cannot be shown, so other
            // targets may still handle the command.
            if (BlockEditorLogicBase.OnlineManager == null)
            {
                return new CommandResult(CommandReturnCodes.Unhandled);
            }

            //Show the Call environment property dialog
            BlockEditorLogicBase.OnlineManager.EditTriggerCondition();

            return new CommandResult(CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Update command UI (enable/disable command in toolstrip, menu etc.)
        /// </summary>
        /// <param name="command">ICommand</param>
        /// <param name="updateUI">ICommandUIUpdate</param>
        /// <returns>Value indicating if command handled UI update.</returns>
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

            // Always enabled; access is enforced through the ACP mapping instead of through the UI
            // state.
            updateUI.Enabled = true;

            return true;
        }

        /// <summary>
        /// Gets the undo behavior associated with the specified commit command.
        /// </summary>
        /// <param name="command">A command object.</param>
        /// <returns>Undo behavior.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Only a dialog is opened here, so no undo command is recorded.
            return TargetUndoBehavior.NoCommandNeededForUndo;
        }

        /// <summary>
        /// Determines whether the specified command is a responsibility of this command target.
        /// </summary>
        /// <param name="command">A command object.</param>
        /// <returns>true if the specified command is a responsibility of this command target, otherwise, false.</returns>
        public override bool IsResponsible(ICommand command)
        {
            // Claims every command routed to this target.
            return true;
        }

        /// <summary>
        /// Método da interface IServiceProvider
        /// </summary>
        /// <param name="serviceType">Type</param>
        /// <returns> object</returns>
        public object GetService(Type serviceType)
        {
            // Only the ACP mapping provider is served; any other type returns null.
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return m_AcpMappingProvider;
            }

            return null;
        }

        /// <summary>
        /// Método para retornar informação de ACP em operação
        /// </summary>
        /// <param name="command">ICommand</param>
        /// <returns> IEnumerable</returns>
        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Returning null instead of an empty list when there is no root object leaves the
            // decision to the mapping provider.
            if (!TryGetRootObject(out AcpRootObject rootObject))
            {
                return null;
            }


            List<AcpOperationInfo> infoList = new List<AcpOperationInfo>();
            // Opening the call environment is checked against the "MonitorOnlineValues" operation
            // on the block's root object.
            AcpOperation operation = new AcpOperation("MonitorOnlineValues", null);
            infoList.Add(new AcpOperationInfo(rootObject, operation));
            return infoList;

        }
        /// <summary>
        /// Método para retornar o AcpRootObject
        /// </summary>
        /// <param name="rootObject">AcpRootObject</param>
        /// <returns>bool</returns>
        private bool TryGetRootObject(out AcpRootObject rootObject)
        {
            // rootObject starts as Empty so the out value is defined on the early-return path.
            rootObject = AcpRootObject.Empty;
            // The code block only gates the lookup; the provider is created from a fixed wildcard
            // pattern, not from this block.
            ICodeBlock codeBlock = BlockEditorLogicBase?.CodeBlock;
            if (codeBlock == null)
            {
                return false;
            }
            IAcpRootObjectProvider provider = AcpRootObjectProviderFactory.Create("Siemens.Welrator.Lang.CodeBlock.*");
            return provider.TryGetAcpRootObject(out rootObject);
        }

    }
}
