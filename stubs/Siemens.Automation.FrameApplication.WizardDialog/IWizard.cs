// Stand-in for the host framework: a wizard dialog, created by the wizard factory.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizard
    {
        /// <summary>Shows the dialog until it is closed; how it was closed.</summary>
        IWizardResult ShowModalDialog();
    }
}
