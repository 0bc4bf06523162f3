// Stand-in for the host framework: what a wizard dialog returns when it closes.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardResult
    {
        WizardResultType ResultType { get; }

        /// <summary>Whether the dialog's check box was checked when it closed.</summary>
        bool IsCheckBoxChecked { get; }
    }
}
