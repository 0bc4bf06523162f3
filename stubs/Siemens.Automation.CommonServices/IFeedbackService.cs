// Stands in for the host framework's Siemens.Automation.CommonServices.IFeedbackService.
namespace Siemens.Automation.CommonServices
{
    public interface IFeedbackService
    {
        IFeedbackContext DefaultContext { get; }
    }
}
