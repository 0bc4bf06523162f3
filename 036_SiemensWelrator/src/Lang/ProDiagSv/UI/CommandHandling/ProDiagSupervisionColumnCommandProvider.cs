using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProDiagSv.UI.CommandHandling
{
    /// <summary>
    /// The default implementation does nothing and can not be target of commands
    /// (Example: column not visible in SV-Editor -> command cannot be executed).
    /// </summary>
    /// <seealso cref="Siemens.Automation.CommonServices.ICommandTarget" />
    internal class ProDiagSupervisionColumnCommandDefault : ICommandTarget
    {
        /// <summary>
        /// An empty macro means this target records nothing.
        /// </summary>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            // do not support macros
            return string.Empty;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            // Reporting NotHandled lets command routing carry on to other targets.
            return CommandResults.NotHandled();
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = string.Empty;
            detailedDescription = string.Empty;
            tooltipText = string.Empty;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // There is no state to restore, because nothing is executed.
            return TargetUndoBehavior.NoRestore;
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return false;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }

            // The command is shown disabled, and returning true marks the UI state as decided
            // here.
            updateUi.Enabled = false;
            return true;
        }
    }

    /// <summary>
    /// Provides instances of ISupervisionColumnCommandTarget
    /// </summary>
    public class ProDiagSupervisionColumnCommandProvider
    {
        /// <summary>
        /// Cache for SV-Editor (command-id) -> command target.
        /// </summary>
        private readonly Dictionary<string, ICommandTarget> m_SupervisionColumnCommandTargets = new Dictionary<string, ICommandTarget>();

        private readonly ICoreObject m_TargetCoreObject;

        private readonly IGrid m_Grid;

        /// <summary>Initializes a new instance of the <see cref="ProDiagSupervisionColumnCommandProvider" /> class.</summary>
        /// <param name="targetCoreObject">The target core object.</param>
        /// <param name="grid">The grid.</param>
        public ProDiagSupervisionColumnCommandProvider(ICoreObject targetCoreObject, IGrid grid)
        {
            this.m_TargetCoreObject = targetCoreObject;
            this.m_Grid = grid;
        }

        /// <summary>Gets the supervision column command target.</summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// <see cref="ISupervisionColumnCommandTarget" />
        /// </returns>
        /// <exception cref="System.ArgumentNullException">command</exception>
        public ICommandTarget GetSupervisionColumnCommandTarget(ICommand command)
        {
            // Command IDs are the cache keys, so a null command is rejected before the lookup.
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // check cache
            if (this.m_SupervisionColumnCommandTargets.TryGetValue(command.CommandID, out var commandTarget))
            {
                return commandTarget;
            }

            // The first result per command ID is cached, including the default target, so a later
            // change in read-only or online state is not re-evaluated for that ID.
            commandTarget = this.CreateSupervisionColumnCommandTarget(command);

            // put into cache
            this.m_SupervisionColumnCommandTargets.Add(command.CommandID, commandTarget);

            return commandTarget;
        }

        /// <summary>Creates and returns ISupervisionColumnCommandTarget which handles Command</summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// instance of ISupervisionColumnCommandTarget
        /// </returns>
        private ICommandTarget CreateSupervisionColumnCommandTarget(ICommand command)
        {
            // A command without a working context cannot load the provider, so the inert default
            // is used.
            if (command?.WorkingContext == null)
            {
                return new ProDiagSupervisionColumnCommandDefault();
            }

            // Read-only or missing targets get the default, because the supervision column handler
            // is not loaded for them.
            if (this.m_TargetCoreObject == null || this.m_TargetCoreObject.IsReadOnly)
            {
                // ProDiag Consistency Check not possible, we can not load it from server
                return new ProDiagSupervisionColumnCommandDefault();
            }

            var targetInfo = this.m_TargetCoreObject.GetTargetInfo();

            // Only offline ODK scope gets the real handler; any online state gets the default.
            if (targetInfo.PlcScope != PlcScope.OdkOffline || targetInfo.IsOnline)
            {
                // ProDiag Consistency Check just needed in case of ODK Offline
                // ProDiag Consistency Check is not possible if we are going online
                // (because somehow we want to have a online update of SV Editor)
                return new ProDiagSupervisionColumnCommandDefault();
            }

            var supervisionColumnCommandProvider = command.WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.UI.CommandHandling.SupervisionColumnCommandProvider", false) as ISupervisionColumnCommandProvider;
            // If the provider is not available, the default target is used.
            if (supervisionColumnCommandProvider == null)
            {
                return new ProDiagSupervisionColumnCommandDefault();
            }

            // The provider is unloaded in the finally block even when it throws, so the returned
            // target must not depend on the provider staying loaded.
            try
            {
                // A null result from the provider falls back to the default target.
                return supervisionColumnCommandProvider.GetSupervisionColumnCommandTarget(command, this.m_Grid) ?? new ProDiagSupervisionColumnCommandDefault();
            }
            finally
            {
                command.WorkingContext.DlcManager.Unload((IDlc)supervisionColumnCommandProvider);
            }
        }
    }
}
