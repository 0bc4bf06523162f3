// Stand-in for the host framework: how a wizard dialog was closed.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public enum WizardResultType
    {
        Finish,
        Cancel
    }
}
