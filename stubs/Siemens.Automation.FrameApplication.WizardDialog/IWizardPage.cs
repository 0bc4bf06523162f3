// Stand-in for the host framework: a page of a wizard dialog.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardPage
    {
    }
}
