// Stands in for the host framework's Siemens.Automation.CommonServices.IFeedbackService.
namespace Siemens.Automation.CommonServices
{
    public interface IFeedbackService
    {
        IFeedbackContext DefaultContext { get; }

        /// <summary>A message of the service's texts with its title and parameters, not yet logged.</summary>
        IMessageCell CreateMessageCell(string feedbackServiceId, string messageId, Siemens.Automation.Basics.MultiLanguageString title = null, MessageCellParameters parameters = null);

        /// <summary>A new feedback context of that name.</summary>
        IFeedbackContext CreateFeedbackContext(string name);

        /// <summary>The message is not to be shown again.</summary>
        void AddDoNotShowAgainEntry(FeedbackId id);

        /// <summary>Whether the message is not to be shown again.</summary>
        bool GetDoNotShowAgainState(FeedbackId id);

        /// <summary>The message is to be shown again.</summary>
        void RemoveDoNotShowAgain(FeedbackId id);

        /// <summary>The box confirmations are shown in; null shows none.</summary>
        IMessageBoxObject MessageBoxObject { get; set; }
    }
}
