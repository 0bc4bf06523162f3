// Stands in for the host framework's Siemens.Automation.FrameApplication.ControlCommandRouting class ControlCommandMediator, as the PLC languages name it:
// the command target of a control: while the control (or a control in it) has the focus, it passes the commands on to
// the control's own target; otherwise it takes none.
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication.ControlCommandRouting
{
    public class ControlCommandMediator : ICommandTarget, System.IDisposable
    {
        private System.Windows.Forms.Control m_Control;
        private ICommandTarget m_CommandTarget;

        public ControlCommandMediator()
        {
        }

        public ControlCommandMediator(System.Windows.Forms.Control control, IWorkingContext workingContext, ICommandTarget commandTarget)
        {
            m_Control = control;
            WorkingContext = workingContext;
            m_CommandTarget = commandTarget;
        }

        public IWorkingContext WorkingContext { get; private set; }

        private bool IsActive => m_CommandTarget != null && (m_Control == null || m_Control.ContainsFocus);

        public CommandResult Execute(ICommand command) => m_CommandTarget?.Execute(command);

        public bool IsResponsible(ICommand command) => IsActive && m_CommandTarget.IsResponsible(command);

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => IsActive && m_CommandTarget.UpdateCommandUI(command, updateUI);

        public TargetUndoBehavior GetUndoBehavior(ICommand command) => m_CommandTarget?.GetUndoBehavior(command) ?? TargetUndoBehavior.None;

        public string CreateMacro(ICommand command) => m_CommandTarget?.CreateMacro(command);

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = null;
            m_CommandTarget?.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        /// <summary>Lets go of the control and its target; it takes no command after.</summary>
        public void Dispose()
        {
            m_Control = null;
            m_CommandTarget = null;
            WorkingContext = null;
        }
    }
}
