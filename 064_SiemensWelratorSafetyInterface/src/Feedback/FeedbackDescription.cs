using Siemens.Welrator.Safety.Interface.Feedback.Resources;
#region Using directives
#endregion

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// Feedback Description class
    /// </summary>
    public class FeedbackDescription : IFeedbackDescription
    {
        // --------------------------------------------------------------------
        #region ctor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="messageId">Feedback message identifier (id of a certain feedback message)</param>
        /// <param name="messageParameters">Feedback message parameters</param>
        /// <param name="serviceId">Id of the custom service which generate a message</param>
        public FeedbackDescription(FeedbackMessage messageId, object[] messageParameters, string serviceId)
        {
            // The parameter array is kept as passed, so later changes to that array show through
            // MessageParameters.
            MessageId = messageId;
            MessageParameters = messageParameters;
            // ServiceId is stored as given; a null here stays null.
            this.ServiceId = serviceId;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the id of the custom service which generate a message
        /// </summary>
        public string ServiceId { get; private set; }

        /// <summary>
        /// Gets the feedback message identifier (id of a certain feedback message)
        /// </summary>
        public FeedbackMessage MessageId { get; private set; }

        /// <summary>
        /// Gets the feedback message parameters
        /// </summary>
        public object[] MessageParameters { get; private set; }
        #endregion    
    }

}
