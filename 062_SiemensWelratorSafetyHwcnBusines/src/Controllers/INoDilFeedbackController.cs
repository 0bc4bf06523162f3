namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    /// <summary>
    /// generic feedback interface
    /// </summary>
    internal interface INoDilFeedbackController : INoDilControllerBase
    {
        /// <summary>
        /// Sends the message to default context.
        /// </summary>
        /// <param name="feedbackServiceId">The feedback service identifier.</param>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="messageParameters">The message parameters.</param>
        void SendMessageToDefaultContext(string feedbackServiceId, string messageId, params string[] messageParameters);

        /// <summary>
        /// Sends the message to message box context.
        /// </summary>
        /// <param name="titleId">The title identifier.</param>
        /// <param name="feedbackServiceId">The feedback service identifier.</param>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="messageParameters">The message parameters.</param>
        bool SendMessageToMessageBoxContext(string titleId, string feedbackServiceId, string messageId, params string[] messageParameters);
    }
}
