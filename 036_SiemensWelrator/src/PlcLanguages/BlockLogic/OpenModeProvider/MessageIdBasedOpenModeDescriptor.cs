using System;
using System.Collections;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Variant of <see cref="OpenModeDescriptor"/> that describes an opened block as a library block. Its given <see cref="MessageId"/> will be
    ///     used to create an <see cref="IMessageCell"/> during <see cref="IOpenMode"/> handling.
    /// </summary>
    public class MessageIdBasedOpenModeDescriptor : OpenModeDescriptor
    {
        private readonly string m_ServiceId;
        private readonly string m_MessageId;
        private readonly object[] m_Arguments;
        private readonly MultiLanguageString m_Title;

        /// <param name="serviceId">
        ///     Id of service hosting the given <paramref name="messageId"/>. Must not be <c>null</c>.
        /// </param>
        /// <param name="messageId">
        ///     Id of message representing the reason for the <see cref="OpenMode"/>. Must not be <c>null</c>.
        /// </param>
        /// <param name="title">
        ///     Optional Title for the message.
        /// </param>
        /// <param name="arguments">
        ///     Additional arguments for the message.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         Thrown if the given <paramref name="serviceId"/> or <paramref name="messageId"/> is <c>null</c>.
        ///     </para>
        /// </exception>
        public MessageIdBasedOpenModeDescriptor(string serviceId, string messageId, MultiLanguageString title, params object[] arguments) : this(serviceId, messageId, arguments)
        {
            // These checks repeat the chained constructor's checks, which already ran.
            if (serviceId == null)
            {
                throw new ArgumentNullException("serviceId");
            }
            if (messageId == null)
            {
                throw new ArgumentNullException("messageId");
            }
            // Title is not part of GetHashCode or Equals, so descriptors that differ only in title
            // compare equal.
            m_Title = title;

        }

        /// <param name="serviceId">
        ///     Id of service hosting the given <paramref name="messageId"/>. Must not be <c>null</c>.
        /// </param>
        /// <param name="messageId">
        ///     Id of message representing the reason for the <see cref="OpenMode"/>. Must not be <c>null</c>.
        /// </param>
        /// <param name="arguments">
        ///     Additional arguments for the message.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         Thrown if the given <paramref name="serviceId"/> or <paramref name="messageId"/> is <c>null</c>.
        ///     </para>
        /// </exception>
        public MessageIdBasedOpenModeDescriptor(string serviceId, string messageId, params object[] arguments)
        {
            if (serviceId == null)
            {
                throw new ArgumentNullException("serviceId");
            }
            if (messageId == null)
            {
                throw new ArgumentNullException("messageId");
            }

            m_MessageId = messageId;
            // A null params array becomes empty, so Arguments is never null.
            m_Arguments = arguments ?? new object[0];
            m_ServiceId = serviceId;
        }

        /// <summary>
        ///     Id of service hosting <see cref="MessageId"/>.
        /// </summary>
        public string ServiceId
        {
            get { return m_ServiceId; }
        }

        /// <summary>
        ///     Id of message representing the reason for the <see cref="OpenMode"/>.
        /// </summary>
        public string MessageId
        {
            get { return m_MessageId; }
        }

        /// <summary>
        ///     Additional arguments for the message.
        /// </summary>
        public object[] Arguments
        {
            get { return m_Arguments; }
        }

        public MultiLanguageString Title
        {
            get { return m_Title; }
        }

        /// <summary>
        /// Override selects the handler overload for this exact type.
        /// </summary>
        public override T HandleWith<T>(IOpenModeDescriptorHandler<T> handler)
        {
            if (ReferenceEquals(handler, null))
            {
                throw new ArgumentNullException("handler");
            }

            return handler.Handle(this);
        }

        public override int GetHashCode()
        {
            // The arguments array hashes by content, so equal-content arrays from different
            // calls give equal hashes.
            return StructuralComparisons.StructuralEqualityComparer.GetHashCode(m_Arguments) ^ m_MessageId.GetHashCode() ^ m_ServiceId.GetHashCode();

        }

        public override bool Equals(object obj)
        {
            var other = obj as MessageIdBasedOpenModeDescriptor;
            // Arrays are compared by content, so two descriptors with equal ids and equal
            // separately built arguments compare equal.
            return !ReferenceEquals(other, null) && StructuralComparisons.StructuralEqualityComparer.Equals(other.m_Arguments, m_Arguments) &&
                   other.m_MessageId.Equals(m_MessageId) && other.m_ServiceId.Equals(m_ServiceId);
        }
    }
}
