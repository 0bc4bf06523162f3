// Stand-in for the host framework: the message cell of an error reported to the user (the message of its feedback
// domain, by its id, with its parameters).
namespace Siemens.Automation.CommonServices
{
    public static class FeedbackServiceExtensions
    {
        /// <summary>The message the exception reports, not yet logged.</summary>
        public static IMessageCell CreateMessageCell(this IFeedbackService feedbackService, UserException exception)
        {
            return feedbackService.CreateMessageCell(exception.FeedbackDomain, exception.MessageId, null,
                new MessageCellParameters(null, string.Empty, false, exception.MessageParameters ?? new object[0]));
        }
    }
}
