// Stands in for the host framework's feedback service: the buttons a message asks the user to answer with.
namespace Siemens.Automation.CommonServices.FeedbackService
{
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }
}
