// Stands in for the host framework's Siemens.Automation.CommonServices.IMessageCell.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageCell
    {
        /// <summary>The id of the message (its feedback service and message id).</summary>
        FeedbackId Id { get; }

        /// <summary>The answer the user gave to the message, where it asked for one.</summary>
        FeedbackService.ConfirmationResult ConfirmationResult { get; }
    }
}
