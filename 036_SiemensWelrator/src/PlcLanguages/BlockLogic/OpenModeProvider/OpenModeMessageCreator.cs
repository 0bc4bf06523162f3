/*
 * Visitor that turns an open-mode descriptor into a message cell for the user. Each descriptor's
 * HandleWith calls the Handle overload that matches its own type. Message-based and
 * message-id-based descriptors are built into feedback by FeedbackBuilder with the stored display
 * strategy, logged to the feedback context, and whatever Log returns is the result. A plain
 * OpenModeDescriptor gives null, meaning no message is produced.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Is able to create an instance of <see cref="IMessageCell"/> depending on the given <see cref="OpenModeDescriptor"/>.
    /// </summary>
    public sealed class OpenModeMessageCreator : IOpenModeDescriptorHandler<IMessageCell>
    {
        private readonly IFeedbackContext m_FeedbackContext;
        /// <summary>
        /// Not checked in the constructor; any value is branded onto every message this instance
        /// builds.
        /// </summary>
        private readonly DisplayStrategy m_DisplayStrategy;
        
        /// <param name="feedbackContext">
        ///     <see cref="IFeedbackContext"/> to be used for logging created <see cref="IMessageCell"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        /// <param name="displayStrategy">
        ///     <see cref="DisplayStrategy"/> to be branded onto <see cref="IMessageCell"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when <paramref name="feedbackContext"/> is <c>null</c>.
        /// </exception>
        public OpenModeMessageCreator(IFeedbackContext feedbackContext, DisplayStrategy displayStrategy)
        {
            if (ReferenceEquals(feedbackContext, null))
            {
                throw new ArgumentNullException("feedbackContext");
            }

            m_DisplayStrategy = displayStrategy;
            m_FeedbackContext = feedbackContext;
        }

        public IMessageCell Handle(OpenModeDescriptor descriptor)
        {
            if (ReferenceEquals(descriptor, null))
            {
                throw new ArgumentNullException("descriptor");
            }

            // Null here is the "no message" result for descriptors without a more specific
            // overload.
            return null;
        }

        public IMessageCell Handle(MessageBasedOpenModeDescriptor descriptor)
        {
            if (ReferenceEquals(descriptor, null))
            {
                throw new ArgumentNullException("descriptor");
            }

            // The title comes from the message cell, or is empty if the cell has none. The cell
            // itself becomes the message text, so its contents reach the feedback unchanged.
            return new FeedbackBuilder()
                .SetTitle(descriptor.Message?.Title ?? string.Empty)
                .SetMessage(descriptor.Message)
                .SetDisplayStrategy(m_DisplayStrategy)
                .Build()
                .Log(m_FeedbackContext);
        }

        public IMessageCell Handle(MessageIdBasedOpenModeDescriptor descriptor)
        {
            if (ReferenceEquals(descriptor, null))
            {
                throw new ArgumentNullException("descriptor");
            }

            return HandleMessageIdBasedOpenModeDescriptor(descriptor);
        }

        public IMessageCell Handle(InstanceOfLibraryTypeOpenModeDescriptor descriptor)
        {
            if (ReferenceEquals(descriptor, null))
            {
                throw new ArgumentNullException("descriptor");
            }

            // InstanceOfLibraryTypeOpenModeDescriptor derives from
            // MessageIdBasedOpenModeDescriptor, so it shares that message path; its service and
            // message ids are fixed by its constructor.
            return HandleMessageIdBasedOpenModeDescriptor(descriptor);
        }

        private IMessageCell HandleMessageIdBasedOpenModeDescriptor(MessageIdBasedOpenModeDescriptor descriptor)
        {
            // A missing title is replaced by an empty one. Service id, message id and arguments
            // are passed through as the descriptor holds them; the arguments are never null,
            // because the descriptor stores an empty array in that case.
            return new FeedbackBuilder()
                .SetTitle(descriptor.Title ?? string.Empty)
                .SetServiceId(descriptor.ServiceId)
                .SetMessageId(descriptor.MessageId)
                .SetArguments(descriptor.Arguments)
                .SetDisplayStrategy(m_DisplayStrategy)
                .Build()
                .Log(m_FeedbackContext);
        }
    }
}
