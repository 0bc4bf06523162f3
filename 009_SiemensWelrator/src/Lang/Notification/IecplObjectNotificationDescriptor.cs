/*
 * Represents one subscriber's request to the notification service, and the service later reads the
 * request back from the same instance. A caller chains NotifyCreation, NotifyDeletion, the TRef
 * variants and NotifyAttribute to say what it wants. It then calls Subscribe with a callback,
 * which stores the callback and registers this instance with the service. From then on the
 * instance serves as the callback target and as the description of the requested events and
 * attributes. Unsubscribe reverses the registration and clears the callback.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    internal class IecplObjectNotificationDescriptor : IIecplObjectSubscription, IIecplObjectNotificationSubscriber, IIecplObjectNotificationCallbackTarget, IIecplObjectNotificationDescription
    {
        readonly IIecplObjectNotificationServiceInternal notificationService;
        readonly IList<IecplObjectAttributes> notifyAttributes;

        public IecplObjectNotificationDescriptor(IIecplObjectNotificationServiceInternal notificationService, NotificationType typeOfNotification)
        {
            this.TypeOfNotification = typeOfNotification;

            this.notificationService = notificationService;
            this.notifyAttributes = new List<IecplObjectAttributes>();
        }

        #region IObjectSubscription Members
        /// <summary>
        /// The callback is stored before registering, so it is already set when the service
        /// receives this instance.
        /// </summary>
        public void Subscribe(Action<IIecplObjectChanges> callback)
        {
            this.Callback = callback;
            this.notificationService.Subscribe(this);
        }

        public void Unsubscribe()
        {
            // Deregistration happens first. Clearing the callback afterwards also stops any
            // IecplObjectNotification that holds this instance as its target from delivering,
            // because it reads Callback only in Notify.
            this.notificationService.Unsubscribe(this);

            this.Callback = null;
        }

        /// <summary>
        /// Each of these methods only sets its flag and returns this for chaining. No method clears
        /// a flag again.
        /// </summary>
        public IIecplObjectSubscription NotifyCreation()
        {
            this.NotifyCreated = true;
            return this;
        }

        public IIecplObjectSubscription NotifyDeletion()
        {
            this.NotifyDeleted = true;
            return this;
        }

        public IIecplObjectSubscription NotifyTrefCreation()
        {
            this.NotifyTrefCreated = true;
            return this;
        }

        public IIecplObjectSubscription NotifyTrefDeletion()
        {
            this.NotifyTrefDeleted = true;
            return this;
        }

        /// <summary>
        /// The attribute is appended without a duplicate check, so listing it twice makes
        /// GetAttributeDescriptions return its descriptors twice.
        /// </summary>
        public IIecplObjectSubscription NotifyAttribute(IecplObjectAttributes attribute)
        {
            this.notifyAttributes.Add(attribute);
            return this;
        }
        #endregion

        #region IObjectNotificationSubscriber Members
        public Action<IIecplObjectChanges> Callback { get; private set; }

        public NotificationType TypeOfNotification { get; }
        #endregion

        #region IObjectNotificationDescription Members
        public bool NotifyCreated { get; private set; }

        public bool NotifyDeleted { get; private set; }

        public bool NotifyTrefCreated { get; private set; }

        public bool NotifyTrefDeleted { get; private set; }

        public IEnumerable<IecplObjectAttributes> NotifyAttributes
        {
            get { return this.notifyAttributes; }
        }

        /// <summary>
        /// Unlike the other members, this has a public setter, and this class neither reads nor
        /// assigns it.
        /// </summary>
        public Common.Notification.IMetaSubscription MetaSubscription { get; set; }
        #endregion
    }
}
