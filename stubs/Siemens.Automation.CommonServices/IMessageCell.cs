// Stands in for the host framework's Siemens.Automation.CommonServices.IMessageCell.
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

        /// <summary>Where the message leads to (the object it is about).</summary>
        ILocationNavigator LocationNavigator { get; set; }

        /// <summary>The messages logged below this one.</summary>
        System.Collections.Generic.IList<IMessageCell> ChildrenMessage { get; }

        /// <summary>How many errors the message and those below it hold.</summary>
        int ErrorCount { get; }

        bool AlreadyDisplayed { get; set; }

        bool AlreadyDisplayedInMessageBox { get; set; }

        /// <summary>Logs the message (not yet shown) to the context, shown as the strategy says.</summary>
        void FlushDelayed(IFeedbackContext feedbackContext, DisplayStrategy displayStrategy);
    }
}
