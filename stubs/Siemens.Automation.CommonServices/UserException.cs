// Stands in for the host framework's Siemens.Automation.CommonServices exception UserException, as the PLC languages name it:
// an error reported to the user as a message (of a feedback domain, by its id, with the message's parameters).
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Siemens.Automation.CommonServices
{
    [Serializable]
    public class UserException : UserExceptionBase
    {
        public UserException()
        {
        }

        public UserException(string feedbackDomain, string messageId, params object[] messageParameters)
            : this(feedbackDomain, messageId, messageParameters, null)
        {
        }

        public UserException(string feedbackDomain, string messageId, Siemens.Automation.Basics.MultilingualText[] messageParameters, Exception innerException)
            : this(feedbackDomain, messageId, (object[])messageParameters, innerException)
        {
        }

        private UserException(string feedbackDomain, string messageId, object[] messageParameters, Exception innerException)
            : base(Text(feedbackDomain, messageId, messageParameters), innerException)
        {
            FeedbackDomain = feedbackDomain;
            MessageId = messageId;
            MessageParameters = (messageParameters ?? new object[0]).Select(p => p as Siemens.Automation.Basics.MultilingualText ?? new Siemens.Automation.Basics.MultilingualText(p?.ToString())).ToArray();
        }

        protected UserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string FeedbackDomain { get; }

        public string MessageId { get; }

        public Siemens.Automation.Basics.MultilingualText[] MessageParameters { get; }

        private static string Text(string feedbackDomain, string messageId, object[] messageParameters)
        {
            string text = feedbackDomain + ": " + messageId;
            return messageParameters == null || messageParameters.Length == 0 ? text : text + " (" + string.Join("; ", messageParameters.Select(p => p?.ToString())) + ")";
        }
    }
}
