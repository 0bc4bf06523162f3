/*
 * Holds what happened to one object in one notification: whether it was created or deleted,
 * whether its core object is a TRef, and which IecplObjectAttributes changed. The attribute list
 * keeps the order in which values were first added and holds each value only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    internal class IecplObjectNotificationDescription : IIecplNotification
    {
        private readonly IList<IecplObjectAttributes> m_Attributes;

        public IecplObjectNotificationDescription(NotificationType notificationType, bool objectCreated, bool objectDeleted, bool isTRef)
        {
            NotificationType = notificationType;
            ObjectCreated = objectCreated;
            ObjectDeleted = objectDeleted;
            IsTRef = isTRef;
            m_Attributes = new List<IecplObjectAttributes>();
        }

        public NotificationType NotificationType { get; }

        public bool ObjectCreated { get; }

        public bool ObjectDeleted { get; }

        public bool IsTRef { get; }

        public IEnumerable<IecplObjectAttributes> Attributes => m_Attributes;

        /// <summary>
        /// Example: adding Name, then Title, then Name again leaves [Name, Title].
        /// </summary>
        public void AddIecplAttributeChange(IecplObjectAttributes changedAttribute)
        {
            if (!m_Attributes.Contains(changedAttribute))
            {
                m_Attributes.Add(changedAttribute);
            }
        }
    }
}
