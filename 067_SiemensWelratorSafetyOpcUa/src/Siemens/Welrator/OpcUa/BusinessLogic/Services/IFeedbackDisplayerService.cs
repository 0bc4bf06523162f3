namespace Siemens.Welrator.OpcUa.BusinessLogic.Services
{
    public interface IFeedbackDisplayerService
    {
        /// <summary>
        /// Shows the feedback message to the user (the safety OPC UA change handlers warn with it before they remove the
        /// safety data of a CPU).
        /// </summary>
        void ShowFeedback(global::OpcUa.Itf.Feedback.FeedbackMessageCode feedbackMessageCode);
    }
}
