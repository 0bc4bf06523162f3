// Stands in for the OPC UA interface library's OpcUa.Itf.Feedback class FeedbackMessageCode: a feedback message of a
// service, by its message id, with the id of its title.
namespace OpcUa.Itf.Feedback
{
    public class FeedbackMessageCode
    {
        public FeedbackMessageCode()
        {
        }

        public FeedbackMessageCode(string serviceId, string messageId, string titleId)
        {
            ServiceId = serviceId;
            MessageId = messageId;
            TitleId = titleId;
        }

        public string ServiceId { get; }

        public string MessageId { get; }

        public string TitleId { get; }
    }
}
