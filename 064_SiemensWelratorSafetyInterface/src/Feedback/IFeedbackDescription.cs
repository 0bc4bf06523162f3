 

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// The message id and its parameters together build the message text.
    /// </summary>
    public interface IFeedbackDescription
    {
        ///<inheritdoc cref="WiringOmsActiveX.OmsFeedback.Callback"/>
        string ServiceId { get; }
        
        /// <summary>
        /// Gets the FeedbackMessageId
        /// </summary>
        FeedbackMessage MessageId { get; }
        ///<inheritdoc cref="WiringOmsActiveX.OmsFeedback.MessageParameters"/>
        object[] MessageParameters { get; }
    }
}
