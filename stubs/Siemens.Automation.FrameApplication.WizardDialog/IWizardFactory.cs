// Stand-in for the host framework: creates the pages of a wizard dialog.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardFactory
    {
    }
}
