/*
 * Confirms an autocomplete solution through a command handler that can also report a description
 * of what the confirmation did. ConfirmResult listens to the logic's change-action event only
 * while the callback applies the solution, so a command sent during that time leaves its target's
 * texts in the three description fields. GetDescription returns those captured texts. If any of
 * them is missing, it returns one resource-based fallback text for all three. Before ConfirmResult
 * has run, the fields are still null, so the fallback is returned.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.TextEditor;

    internal class TEIntellisenseConfirmResultHandler : IInterfaceConfirmInterfaceResultCommandHandler
    {
        private readonly IPLLogic m_Logic;
        private readonly TEConfirmToFinishCallback m_Callback;
        private readonly IAutoCompleteSolution m_Solution;
        /// <summary>
        /// These three fields are written only by ChangeActionCommandSent; if several commands are
        /// sent during one callback, the last one's texts win.
        /// </summary>
        private MultiLanguageString m_SimpleDescription;
        private MultiLanguageString m_DetailedDescription;
        private MultiLanguageString m_TooltipText;

        public TEIntellisenseConfirmResultHandler(IPLLogic logic, TEConfirmToFinishCallback callback, IAutoCompleteSolution solution)
        {
            this.m_Logic = logic;
            this.m_Callback = callback;
            this.m_Solution = solution;
        }

        /// <summary>
        /// Ignores events that have no command or no command target; otherwise the target fills the
        /// three fields directly through the out parameters.
        /// </summary>
        private void ChangeActionCommandSent(object sender, PLICommandSentEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            Siemens.Automation.CommonServices.ICommand command = e.Command;
            if (command == null)
            {
                return;
            }

            if (command.CommandTarget == null)
            {
                return;
            }

            command.CommandTarget.GetDescription(command, out this.m_SimpleDescription, out this.m_DetailedDescription, out this.m_TooltipText);
        }

        void IInterfaceConfirmInterfaceResultCommandHandler.ConfirmResult()
        {
            // Subscribing just before the callback and unsubscribing right after limits capture to
            // commands raised while this solution is applied.
            this.m_Logic.PLIChangeActionCommandSent += this.ChangeActionCommandSent;

            this.m_Callback(this.m_Solution);

            this.m_Logic.PLIChangeActionCommandSent -= this.ChangeActionCommandSent;
        }

        void IInterfaceConfirmInterfaceResultCommandHandler.GetDescription(out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = this.m_SimpleDescription;
            detailedDescription = this.m_DetailedDescription;
            tooltipText = this.m_TooltipText;

            // Description not found in changeaction event
            if ((simpleDescription == null) || (detailedDescription == null) || (tooltipText == null))
            {
                simpleDescription = new MultiLanguageString("ConfirmIntellisenseResultCommandDescription", "Siemens.Automation.CommonServices.TextEditor.dll", "Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");
                // All three outputs share the same fallback instance.
                detailedDescription = simpleDescription;
                tooltipText = simpleDescription;
            }
        }
    }
}
