/*
 * Carries only a message id, so GetFeedbackServiceId rejects values marked with it.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public class FeedbackMessageResourceAttribute : FeedbackMessageAttributeBase
    {
        public FeedbackMessageResourceAttribute(string messageId) : base(messageId)
        {
        }
    }
}
