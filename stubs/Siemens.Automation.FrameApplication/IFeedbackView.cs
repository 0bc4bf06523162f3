// Stands in for the host framework's Siemens.Automation.FrameApplication interface IFeedbackView, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IFeedbackView
    {
    }
}
