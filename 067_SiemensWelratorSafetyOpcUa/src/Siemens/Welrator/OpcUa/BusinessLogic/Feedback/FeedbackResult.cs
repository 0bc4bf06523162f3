namespace Siemens.Welrator.OpcUa.BusinessLogic.Feedback
{
    public class FeedbackResult
    {
    }
}
