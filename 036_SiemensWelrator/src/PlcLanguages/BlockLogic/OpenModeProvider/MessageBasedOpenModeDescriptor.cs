using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Variant of <see cref="OpenModeDescriptor"/> that allows to provide an <see cref="IMessageCell"/> to be displayed afterwards.
    /// </summary>
    public class MessageBasedOpenModeDescriptor : OpenModeDescriptor
    {
        private readonly IMessageCell m_Message;

        /// <param name="message">
        ///     <see cref="IMessageCell"/> to be displayed afterwards.
        ///     Must not be <c>null</c>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown if the given <paramref name="message"/> is <c>null</c>.
        /// </exception>
        public MessageBasedOpenModeDescriptor(IMessageCell message)
        {
            if (ReferenceEquals(message, null))
            {
                throw new ArgumentNullException("message");
            }

            m_Message = message;
        }

        /// <summary>
        ///     <see cref="IMessageCell"/> to be displayed afterwards.
        /// </summary>
        public IMessageCell Message
        {
            get { return m_Message; }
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
            // Hash and equality both depend only on the message, which is never null.
            return m_Message.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as MessageBasedOpenModeDescriptor;
            // Any subclass instance with an equal message also compares equal.
            return !ReferenceEquals(other, null) && other.m_Message.Equals(m_Message);
        }
    }
}
