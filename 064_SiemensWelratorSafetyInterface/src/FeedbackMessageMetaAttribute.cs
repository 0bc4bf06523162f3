/*
 * Message attribute adding a feedback service id; only values marked with it give
 * GetFeedbackServiceId a result.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public class FeedbackMessageMetaAttribute : FeedbackMessageAttributeBase
    {
        public string FeedbackServiceId { get; }

        public FeedbackMessageMetaAttribute(string messageId, string feedbackServiceId)
            : base(messageId)
        {
            FeedbackServiceId = feedbackServiceId;
        }
    }
}
