// Stands in for the host framework's Siemens.Automation.ObjectFrame.Consistency.Public.CustomAttributes attribute
// SupportedMessageId: lists on a consistency check each message id it can report, with a description.
using System;

namespace Siemens.Automation.ObjectFrame.Consistency.Public.CustomAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class SupportedMessageIdAttribute : Attribute
    {
        public SupportedMessageIdAttribute(string messageId, string description)
        {
            MessageId = messageId;
            Description = description;
        }

        public string MessageId { get; }

        public string Description { get; }
    }
}
