/*
 * Forwards explorer commands on a block to the command target of the block's destination language.
 * Each call maps the incoming command id to a target id from the technological service, using the
 * first command object's subtype and a category taken from the id text. The command's id is then
 * swapped to that target id, the target is found through the command processor, and the call is
 * forwarded before the old id is restored. Both lookups are cached per instance. When no target id
 * exists, each member returns a fixed fallback, and the class also serves an access control
 * mapping provider.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.Internal;
using Siemens.Welrator.PlcLanguages.Internal.Interfaces;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// Inserts menu entries (commands) in object explorer of a block with a technology package TOProxy for &lt;Open DB for parameter transfer&gt; to start editor.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.DOL.EditorStarter")]
    internal class EditorStarter : ICommandTarget, IDisposable, IServiceProvider
    {
        /// <summary>
        /// Target command ids keyed by block subtype, ':' and the command's string form. Null or
        /// empty results from the service are stored too, so a failed lookup is not repeated.
        /// </summary>
        private readonly Dictionary<string, string> m_TargetCommands = new Dictionary<string, string>();
        /// <summary>
        /// Loaded command targets keyed by the target command id, because lookups happen after the
        /// id has been swapped. Nothing is stored when no command info is found.
        /// </summary>
        private readonly Dictionary<string, ICommandTarget> m_CommandTargets = new Dictionary<string, ICommandTarget>();

        internal EditorStarter(ITechnologicalService technologicalService)
        {
            TechnologicalService = technologicalService;
        }

        /// <summary>
        /// Gets the technological service.
        /// </summary>
        private ITechnologicalService TechnologicalService { get; set; }

        #region Member methods

        string GetTargetCommandID(ICommand command)
        {
            // No command objects or no command id means no target, and a null command also ends
            // here.
            if (command?.CommandObjects == null || command.CommandObjects.Count < 1 || command.CommandID.IsNullOrEmpty())
            {
                return null;
            }

            // Only the first command object decides the target, and it must expose ICoreObject.
            var block = command.CommandObjects[0].GetInterface<ICoreObject>();
            if (block == null)
            {
                return null;
            }

            // Fix for UI-39562: Additional Properties command was implemented for TIA. 
            // In order to call the destination language's corresponding command (and property dialogs/editors), 
            // technology packages shall not implement particular commands for "Additional Properties" - 
            // otherwise the destination language is not aware of "Additional Properties" category function calls
            var subType = block.GetSubType();
            // A cached entry, even a null one, is returned without asking the technological
            // service.
            if (m_TargetCommands.TryGetValue(subType + ":" + command, out var targetCommand))
            {
                return targetCommand;
            }

            string commandCategory;
            var commandID = command.CommandID;
            // The checks run in this order, so an id containing both "Commissioning" and "Compare"
            // is treated as Commissioning. An id with none of the three words falls to
            // Configuration.
            if (commandID.Contains("Commissioning"))
            {
                commandCategory = "Commissioning";
            }
            else if (commandID.Contains("Compare"))
            {
                commandCategory = "Compare";
            }
            else if (commandID.Contains("Diagnostics"))
            {
                commandCategory = "Diagnostics";
            }
            else // Assume configuration
            {
                commandCategory = "Configuration";
            }

            // The returned id may be null or empty; callers then use their fallback instead of
            // forwarding.
            targetCommand = TechnologicalService.GetCommandId(subType, commandCategory);
            m_TargetCommands[subType + ":" + command] = targetCommand;
            return targetCommand;
        }
        private ICommandTarget GetCommandTarget(IWorkingContext workingContext, ICommand command)
        {
            if (m_CommandTargets.TryGetValue(command.CommandID, out var commandTarget))
            {
                return commandTarget;
            }

            // If the loaded service is not an ICommandProcessor, commandInfos stays null and the
            // method returns null.
            var commandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            var commandInfos = commandProcessor?.FindCommandInfo(command);
            if (commandInfos != null && commandInfos.Length > 0)
            {
                // Only the first matching command info is used; its routing load info names the
                // service that is loaded as the target.
                var commandInfo = commandInfos[0];
                commandTarget = workingContext.DlcManager.Load(commandInfo.RoutingInfo.LoadInfo).GetInterface<ICommandTarget>();
                m_CommandTargets[command.CommandID] = commandTarget;
            }
            return commandTarget;
        }

        #endregion // Member methods

        #region ICommandTarget Members

        /// <summary>
        /// Every ICommandTarget member below follows the same steps: map, swap, forward and
        /// restore. Only the fallback for an unmapped command differs.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                return false;
            }

            // Each forwarding call swaps the command id to the target id and restores it
            // afterwards, also when the target throws.
            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                // The target is resolved with the swapped id, so both the cache and
                // FindCommandInfo see the target command id.
                return GetCommandTarget(command.WorkingContext, command).IsResponsible(command);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                // Without a mapping the menu entry is hidden and disabled, and returning true
                // reports the update as handled.
                updateUi.Visible = false;
                updateUi.Enabled = false;
                return true;
            }

            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                return GetCommandTarget(command.WorkingContext, command).UpdateCommandUI(command, updateUi);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                // Execution without a target id reports an internal error instead of throwing.
                return new CommandResult(CommandReturnCodes.InternalError);
            }

            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                return GetCommandTarget(command.WorkingContext, command).Execute(command);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                // Without a target id the command counts as undoable.
                return TargetUndoBehavior.Undoable;
            }

            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                return GetCommandTarget(command.WorkingContext, command).GetUndoBehavior(command);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                return string.Empty;
            }

            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                return GetCommandTarget(command.WorkingContext, command).CreateMacro(command);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var targetCommandID = GetTargetCommandID(command);
            if (string.IsNullOrEmpty(targetCommandID))
            {
                // All out parameters must be set before the early return; empty descriptions mark
                // the unmapped command.
                simpleDescription = string.Empty;
                detailedDescription = string.Empty;
                tooltipText = string.Empty;
                return;
            }

            var oldCommandID = command.CommandID;
            command.CommandID = targetCommandID;
            try
            {
                GetCommandTarget(command.WorkingContext, command).GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }
            finally
            {
                command.CommandID = oldCommandID;
            }
        }

        #endregion // ICommandTarget Members

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Only the access control mapping provider is served, as a new instance on each call;
            // every other type yields null.
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return new TOProxyUmacAccessControlProvider();
            }

            return null;
        }

        #endregion // IServiceProvider Members

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Only the service reference is released; both caches keep their entries.
            TechnologicalService = null;
        }

        #endregion
    }
}
