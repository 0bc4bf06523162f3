using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.UI.CommandTarget
{
    /// <summary>
    /// The command target of the safety view: a command goes to the command target of the leaf selected in the view
    /// where that target is responsible for it, otherwise to the given target (as RoutingSelectionProvider routes the
    /// selection to the selected leaf's provider).
    /// </summary>
    internal class RoutingCommandTarget : ICommandTarget
    {
        private readonly ISafetyView m_SafetyView;
        private readonly ICommandTarget m_DefaultCommandTarget;

        public RoutingCommandTarget(ISafetyView safetyView, ICommandTarget defaultCommandTarget)
        {
            if (safetyView == null)
            {
                throw new ArgumentNullException(nameof(safetyView));
            }

            m_SafetyView = safetyView;
            m_DefaultCommandTarget = defaultCommandTarget;
        }

        public CommandResult Execute(ICommand command)
        {
            return GetTarget(command)?.Execute(command);
        }

        public bool IsResponsible(ICommand command)
        {
            return GetTarget(command) != null;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return GetTarget(command)?.UpdateCommandUI(command, updateUI) == true;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return GetTarget(command)?.GetUndoBehavior(command) ?? TargetUndoBehavior.None;
        }

        public string CreateMacro(ICommand command)
        {
            return GetTarget(command)?.CreateMacro(command);
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
            GetTarget(command)?.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        /// <summary>
        /// The selected leaf's target where it is responsible for the command, else the default target where it
        /// is; null where neither is.
        /// </summary>
        private ICommandTarget GetTarget(ICommand command)
        {
            ICommandTarget leafCommandTarget = m_SafetyView.SelectedLeaf?.ResponsibleCommandTarget;
            if (leafCommandTarget != null && leafCommandTarget.IsResponsible(command))
            {
                return leafCommandTarget;
            }

            return m_DefaultCommandTarget != null && m_DefaultCommandTarget.IsResponsible(command) ? m_DefaultCommandTarget : null;
        }
    }
}
