// Stands in for the host framework's Siemens.Automation.CommonServices.IMessageCell.
using Siemens.Automation.Basics;
namespace Siemens.Automation.CommonServices
{
    public interface IMessageCell
    {
        /// <summary>The id of the message (its feedback service and message id).</summary>
        FeedbackId Id { get; }

        /// <summary>The answer the user gave to the message, where it asked for one.</summary>
        FeedbackService.ConfirmationResult ConfirmationResult { get; }

        /// <summary>The number of the message in its service.</summary>
        int MessageNumber { get; }

        MessageClass FeedbackMessageClass { get; }

        /// <summary>The message's text.</summary>
        Siemens.Automation.Basics.MultiLanguageString Text { get; }

        /// <summary>The message's detailed text (as it was logged with).</summary>
        Siemens.Automation.Basics.MultiLanguageString DetailText { get; }

        /// <summary>The message's title (as it was created with).</summary>
        Siemens.Automation.Basics.MultiLanguageString Title { get; }

        /// <summary>Where the message leads to (the object it is about).</summary>
        ILocationNavigator LocationNavigator { get; set; }

        /// <summary>The messages logged below this one.</summary>
        IMessageList ChildrenMessage { get; }

        /// <summary>How many errors the message and those below it hold.</summary>
        int ErrorCount { get; }

        bool AlreadyDisplayed { get; set; }

        bool AlreadyDisplayedInMessageBox { get; set; }

        /// <summary>Logs the message (not yet shown) to the context, shown as the strategy says.</summary>
        void FlushDelayed(IFeedbackContext feedbackContext, DisplayStrategy displayStrategy);

        /// <summary>The message this one was logged below, or null.</summary>
        IMessageCell ParentMessage { get; }

        /// <summary>The worst class among the message and its children.</summary>
        MessageClass CollectFeedbackMessageClass { get; }

        string MessageListViewText { get; }

        int ServiceNumber { get; }

        int WarningCount { get; }

        object[] DynamicParameters { get; }

        void FlushDelayed(IFeedbackContext feedbackContext);

        /// <summary>Whether the user ticked "don't show again".</summary>
        bool DisplayAgainCheckValue { get; }

        int HelpId { get; }

        string HelpFile { get; }
    }
}
