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

        /// <summary>The message's number within its feedback service.</summary>
        int MessageNumber { get; }

        MultiLanguageString Text { get; }

        MessageClass FeedbackMessageClass { get; }

        /// <summary>The most severe class of the message and its children.</summary>
        MessageClass CollectFeedbackMessageClass { get; }

        /// <summary>The messages logged below this one; null for none.</summary>
        IMessageList ChildrenMessage { get; }

        /// <summary>Whether the message was already shown in a message box.</summary>
        bool AlreadyDisplayed { get; }

        /// <summary>Whether the user ticked "don't show again".</summary>
        bool DisplayAgainCheckValue { get; }

        int HelpId { get; }

        string HelpFile { get; }

        /// <summary>Where the message points (opened from the message list).</summary>
        ILocationNavigator LocationNavigator { get; set; }
    }
}
