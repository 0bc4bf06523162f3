/*
 * Maps each member of a message enum to the message attribute on its field, read once by
 * reflection in the constructor, and then answers message ids, service ids and localized messages
 * from that map. The non-generic FeedbackMessageMap exposes a shared map for FeedbackMessage.
 * Building a map fails at once if any enum member has no attribute, so later lookups fail only for
 * values outside the enum's named members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Interface
{
    public static class FeedbackMessageMap
    {
        /// <summary>
        /// Built on first use; if a FeedbackMessage member lacks an attribute the initializer
        /// throws, and the access surfaces a TypeInitializationException.
        /// </summary>
        public static FeedbackMessageMap<FeedbackMessage> Default { get; } = new FeedbackMessageMap<FeedbackMessage>();
    }

    public class FeedbackMessageMap<TFeedbackMessageEnum> where TFeedbackMessageEnum : struct, IConvertible
    {
        private readonly IDictionary<TFeedbackMessageEnum, FeedbackMessageAttributeBase> m_MessagesMap;

        public FeedbackMessageMap()
        {
            m_MessagesMap = new Dictionary<TFeedbackMessageEnum, FeedbackMessageAttributeBase>();
            
            foreach (TFeedbackMessageEnum enumValue in Enum.GetValues(typeof(TFeedbackMessageEnum)).Cast<TFeedbackMessageEnum>())
            {
                FeedbackMessageAttributeBase feedbackMessageAttribute = GetFeedbackMessageAttribute(enumValue);
                if (feedbackMessageAttribute == null)
                {
                    throw new InvalidOperationException($"The enum value {nameof(TFeedbackMessageEnum)}{enumValue} has no valid attribute defined!");
                }
                // Add throws if two enum names share one number, since GetValues returns that
                // value once per name.
                m_MessagesMap.Add(enumValue, feedbackMessageAttribute);
            }
        }

        public FeedbackMessageAttributeBase GetFeedbackMessageAttribute(TFeedbackMessageEnum feedbackMessage)
        {
            // Reads the attributes of the enum field by name; other custom attributes are
            // skipped, and SingleOrDefault throws when there is more than one.
            return feedbackMessage
                .GetType()
                .GetMember(feedbackMessage.ToString())
                .Single()
                .GetCustomAttributes(true)
                .OfType<FeedbackMessageAttributeBase>()
                .SingleOrDefault();
        }

        public string GetFeedbackMessageId(TFeedbackMessageEnum message)
        {
            // Throws KeyNotFoundException for a value with no named enum member, such as a cast
            // integer.
            return m_MessagesMap[message].MessageId;
        }

        public string GetFeedbackServiceId(TFeedbackMessageEnum message)
        {
            // Only a FeedbackMessageMetaAttribute carries a service id; a resource attribute leads
            // to the exception.
            if (!(m_MessagesMap[message] is FeedbackMessageMetaAttribute feedbackMessageMetaAttribute))
            {
                throw new InvalidOperationException($"MessageId {message} has not FeedbackServiceId attribute defined!");
            }
            return feedbackMessageMetaAttribute.FeedbackServiceId;
        }

        public MultiLanguageString GetFeedbackMessage(TFeedbackMessageEnum message, params object[] parameters)
        {
            // Uses FeedbackFCompiler as the resource type; the overload below takes another.
            return GetFeedbackMessage(message, typeof(FeedbackFCompiler), parameters);
        }

        public MultiLanguageString GetFeedbackMessage(TFeedbackMessageEnum message, Type resourceType, params object[] parameters)
        {
            return new MultiLanguageString(GetFeedbackMessageId(message), resourceType, parameters);
        }
    }
}
