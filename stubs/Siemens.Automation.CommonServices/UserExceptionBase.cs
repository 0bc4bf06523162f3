// Stands in for the host framework's Siemens.Automation.CommonServices class UserExceptionBase, as the PLC languages name it:
// an error the application goes on after, reported to the user as a message (of a feedback domain, by its id, with the
// message's parameters).
using System;
using System.Runtime.Serialization;

namespace Siemens.Automation.CommonServices
{
    [Serializable]
    public class UserExceptionBase : Siemens.Automation.Basics.RecoverableException
    {
        public UserExceptionBase()
        {
        }

        protected UserExceptionBase(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected UserExceptionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string FeedbackDomain { get; protected set; }

        public string MessageId { get; protected set; }

        public object[] MessageParameters { get; protected set; }
    }
}
