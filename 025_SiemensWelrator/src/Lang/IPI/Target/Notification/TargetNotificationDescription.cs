/*
 * Holds what one notification reports about a target object: the notification type, whether the
 * object was created or deleted, whether it is a TRef, and the list of changed attributes. The
 * flags are fixed at construction, but attributes can still be appended later through
 * AddAttributeChange.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    internal class TargetNotificationDescription : IIpiTargetNotificationDescription, IDescriptionWithAttribute<IpiTargetAttributes>, INotificationDescription
    {
        private readonly IList<IpiTargetAttributes> m_Attributes;

        public TargetNotificationDescription(NotificationType notificationType, bool notifyCreated, bool notifyDeleted, bool isTRef, params IpiTargetAttributes[] attributes)
        {
            NotificationType = notificationType;
            ObjectCreated = notifyCreated;
            ObjectDeleted = notifyDeleted;
            IsTRef = isTRef;
            // A null params array becomes an empty list. Otherwise the given values are copied, so
            // later changes to the caller's array do not reach this list.
            m_Attributes = attributes == null ? new List<IpiTargetAttributes>() : new List<IpiTargetAttributes>(attributes);
        }

        public NotificationType NotificationType
        {
            get;
            private set;
        }

        public bool ObjectCreated
        {
            get;
            private set;
        }

        public bool ObjectDeleted
        {
            get;
            private set;
        }

        public bool IsTRef
        {
            get;
            private set;
        }

        public IEnumerable<IpiTargetAttributes> Attributes
        {
            get { return m_Attributes; }
        }

        public void AddAttributeChange(IpiTargetAttributes changedAttribute)
        {
            // A repeated attribute change is recorded only once, and the list keeps the order in
            // which attributes were first seen.
            if (!m_Attributes.Contains(changedAttribute))
            {
                m_Attributes.Add(changedAttribute);
            }
        }
    }
}
