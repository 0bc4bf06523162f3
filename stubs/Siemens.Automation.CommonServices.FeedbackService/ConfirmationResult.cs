// Stands in for the host framework's Siemens.Automation.CommonServices.FeedbackService class ConfirmationResult, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.FeedbackService
{
    public class ConfirmationResult
    {
        /// <summary>The user answered yes.</summary>
        public static readonly ConfirmationResult Yes = new ConfirmationResult();
    }
}
