// Stands in for the host framework's Siemens.Automation.CommonServices.IMessageCell.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageCell
    {
        /// <summary>The id of the message (its feedback service and message id).</summary>
        FeedbackId Id { get; }

        /// <summary>The answer the user gave to the message, where it asked for one.</summary>
        FeedbackService.ConfirmationResult ConfirmationResult { get; }

        /// <summary>The messages logged below this one.</summary>
        IMessageList ChildrenMessage { get; }

        /// <summary>The message this one was logged below, or null.</summary>
        IMessageCell ParentMessage { get; }

        MessageClass FeedbackMessageClass { get; }

        /// <summary>The worst class among the message and its children.</summary>
        MessageClass CollectFeedbackMessageClass { get; }

        Siemens.Automation.Basics.MultiLanguageString Text { get; }

        string MessageListViewText { get; }

        ILocationNavigator LocationNavigator { get; set; }

        int ServiceNumber { get; }

        int MessageNumber { get; }

        /// <summary>The errors and warnings among the message and its children.</summary>
        int ErrorCount { get; }

        int WarningCount { get; }

        object[] DynamicParameters { get; }

        /// <summary>Shows a message that was logged delayed.</summary>
        void FlushDelayed(IFeedbackContext context, DisplayStrategy displayStrategy);

        void FlushDelayed(IFeedbackContext context);
    }
}
