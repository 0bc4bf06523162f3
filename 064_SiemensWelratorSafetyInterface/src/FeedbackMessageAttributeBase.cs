/*
 * Abstract field attribute holding a message id; FeedbackMessageMap requires exactly one derived
 * instance on each enum member.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class FeedbackMessageAttributeBase : Attribute
    {
        public string MessageId { get; }

        protected FeedbackMessageAttributeBase(string messageId)
        {
            MessageId = messageId;
        }
    }
}
