// Stand-in for the host framework: how a wizard dialog was closed and the state its check box was left in.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public class WizardResult : IWizardResult
    {
        public WizardResult(WizardResultType resultType, bool isCheckBoxChecked)
        {
            ResultType = resultType;
            IsCheckBoxChecked = isCheckBoxChecked;
        }

        public WizardResultType ResultType { get; }

        public bool IsCheckBoxChecked { get; }
    }
}
