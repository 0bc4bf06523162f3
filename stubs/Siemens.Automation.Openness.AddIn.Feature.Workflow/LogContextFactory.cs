// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow class LogContextFactory: makes the
// log context a workflow add-in writes to, over the caller's feedback context and the message cell its messages go under.
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public static class LogContextFactory
    {
        public static ILogContext Create(IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            return new LogContext(feedbackContext, parentMessageCell);
        }

        private sealed class LogContext : ILogContext
        {
            internal LogContext(IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
            {
                FeedbackContext = feedbackContext;
                ParentMessageCell = parentMessageCell;
            }

            internal IFeedbackContext FeedbackContext { get; }

            internal IMessageCell ParentMessageCell { get; }
        }
    }
}
