namespace Siemens.Welrator.OpcUa.BusinessLogic.Feedback
{
    /// <summary>
    /// A product extension's answer to a business logic action, handed back under "Result" (see FeedbackResult).
    /// </summary>
    public interface IFeedbackResult
    {
    }
}
