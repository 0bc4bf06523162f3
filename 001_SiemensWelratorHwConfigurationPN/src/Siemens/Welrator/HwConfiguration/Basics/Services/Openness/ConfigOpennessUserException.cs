using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness
{
    /// <summary>
    /// An error that a configuration made through the public API caused, reported to its caller as a message
    /// of a feedback service with its parameters.
    /// </summary>
    [Serializable]
    public class ConfigOpennessUserException : ConfigException
    {
        public ConfigOpennessUserException(string feedbackServiceId, string messageId, params object[] messageParameters)
            : base(feedbackServiceId + ": " + messageId)
        {
            FeedbackServiceId = feedbackServiceId;
            MessageId = messageId;
            MessageParameters = messageParameters ?? new object[0];
        }

        public string FeedbackServiceId { get; }

        public string MessageId { get; }

        public object[] MessageParameters { get; }
    }
}
