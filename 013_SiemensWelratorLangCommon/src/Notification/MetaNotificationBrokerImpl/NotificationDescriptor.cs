/*
 * Keys notification nodes by a notification type and a set of type ids. Two descriptors are equal
 * when their types match and their sets hold the same ids, whatever the order or duplicates of the
 * input.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal struct NotificationDescriptor: IEquatable<NotificationDescriptor>
    {
        public NotificationType TypeOfNotification { get; }
        public ISet<TypeId> ValidTypes { get; }

        /// <summary>
        /// The set is stored as given, while Create and ToDescriptor pass their own new HashSet.
        /// </summary>
        internal NotificationDescriptor(NotificationType notificationType, ISet<TypeId> types)
        {
            TypeOfNotification = notificationType;
            ValidTypes = types;
        }

        public static NotificationDescriptor Create(NotificationType notificationType, IEnumerable<TypeId> types)
        {
            return new NotificationDescriptor(notificationType, new HashSet<TypeId>(types));
        }

        public static NotificationDescriptor ToDescriptor(IMetaDescription metaDescription)
        {
            return new NotificationDescriptor(metaDescription.TypeOfNotification, new HashSet<TypeId>(metaDescription.ValidTypes));
        }

        public bool Equals(NotificationDescriptor other)
        {
            // SetEquals compares contents, so {A, B} and {B, A, A} are equal.
            return TypeOfNotification == other.TypeOfNotification && ValidTypes.SetEquals(other.ValidTypes);
        }

        /// <summary>
        /// Equal descriptors hold different sets, so the hash is taken from the notification type
        /// alone (a runtime's default struct hash may take in the set's reference).
        /// </summary>
        public override int GetHashCode()
        {
            return (int)TypeOfNotification;
        }
    }
}
