namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification.Implementation
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;

    /// <summary>
    /// Hands out notification services by delegating creation to the injected factory.
    /// </summary>
    internal class NotificationServiceExtractor : INotificationServiceExtractor
    {
        /// <summary>
        /// <see cref="IInterfaceCommonFactory"/> instance
        /// </summary>
        private IInterfaceCommonFactory InterfaceCommonFactory { get; }

        /// <summary>Initializes a new instance of the <see cref="NotificationServiceExtractor"/> class.</summary>
        /// <param name="interfaceCommonFactory">
        /// a <see cref="IInterfaceCommonFactory"/> that creates an <see cref="INotificationService"/>
        /// </param>
        public NotificationServiceExtractor(IInterfaceCommonFactory interfaceCommonFactory)
        {
            // Checked at construction so GetNotificationService can call the factory without a
            // null check.
            if (interfaceCommonFactory == null)
            {
                throw new ArgumentNullException("interfaceCommonFactory");
            }

            InterfaceCommonFactory = interfaceCommonFactory;
        }

        /// <summary>gets the <see cref="INotificationService"/></summary>
        /// <param name="coreObject">the send data as <see cref="ICoreObject"/></param>
        /// <returns>The <see cref="INotificationService"/></returns>
        public INotificationService GetNotificationService(ICoreObject coreObject)
        {
            // A null object is rejected here, before the factory is asked to create a service for
            // it.
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            return InterfaceCommonFactory.CreateNotificationService(coreObject);
        }
    }
}
