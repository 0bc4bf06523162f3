// Stand-in for the host framework: what a wizard dialog returns when it closes.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardResult
    {
    }
}
