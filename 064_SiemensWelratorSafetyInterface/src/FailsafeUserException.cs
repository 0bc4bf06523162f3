using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.Feedback;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// A user-facing exception that carries a feedback message and an editor definition. Each
    /// constructor maps the FeedbackMessage to its id through FeedbackMessageMap.Default for the
    /// base UserException, and keeps the enum value in FeedbackMessageId. Unless a definition is
    /// passed in, the editor definition is an empty one built by the factory.
    /// </summary>
    public class FailsafeUserException : UserException
    {
        /// <summary>
        /// Reports ErrInternalError with no message parameters.
        /// </summary>
        public FailsafeUserException(string serviceId)
            : base(serviceId, FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.ErrInternalError), (MultilingualText[])null)
        {
            FeedbackMessageId = FeedbackMessage.ErrInternalError;
            FeedbackEditorDefinition = FeedbackEditorDefinitionFactory.CreateEmtpyDefinition();
        }

        public FailsafeUserException(string serviceId, FeedbackMessage messageId, params MultilingualText[] messageParameters)
            : base(serviceId, FeedbackMessageMap.Default.GetFeedbackMessageId(messageId), messageParameters)
        {
            FeedbackMessageId = messageId;
            FeedbackEditorDefinition = FeedbackEditorDefinitionFactory.CreateEmtpyDefinition();
        }

        /// <summary>
        /// Protected, so only derived types can attach an inner exception.
        /// </summary>
        protected FailsafeUserException(string serviceId, FeedbackMessage messageId, Exception innerException,
                                        params MultilingualText[] messageParameters)
            : base(serviceId, FeedbackMessageMap.Default.GetFeedbackMessageId(messageId), messageParameters, innerException)
        {
            FeedbackMessageId = messageId;
            FeedbackEditorDefinition = FeedbackEditorDefinitionFactory.CreateEmtpyDefinition();
        }

        /// <summary>
        /// The given editor definition is stored as-is, with no null check.
        /// </summary>
        public FailsafeUserException(string serviceId, FeedbackMessage messageId, IFeedbackEditorDefinition feedbackEditorDefinition, params MultilingualText[] messageParameters)
            : base(serviceId, FeedbackMessageMap.Default.GetFeedbackMessageId(messageId), messageParameters)
        {
            FeedbackMessageId = messageId;
            FeedbackEditorDefinition = feedbackEditorDefinition;
        }

        public FeedbackMessage FeedbackMessageId { get; }

        public IFeedbackEditorDefinition FeedbackEditorDefinition { get; }
    }
}
