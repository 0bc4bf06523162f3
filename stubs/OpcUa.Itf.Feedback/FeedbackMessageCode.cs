// Stands in for the OPC UA interface library's OpcUa.Itf.Feedback class FeedbackMessageCode.
namespace OpcUa.Itf.Feedback
{
    public class FeedbackMessageCode
    {
    }
}
