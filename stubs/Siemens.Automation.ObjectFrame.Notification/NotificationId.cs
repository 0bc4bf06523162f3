// Stands in for the host framework's object frame: the id of a subscription to the notification service.
using System;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public struct NotificationId : IEquatable<NotificationId>
    {
        public static readonly NotificationId InvalidId = default(NotificationId);

        readonly int m_Id;
        readonly object m_Owner;

        internal NotificationId(int id)
        {
            m_Id = id;
            m_Owner = null;
        }

        /// <summary>An id the owner numbers itself (the service's own ids have no owner).</summary>
        public NotificationId(object owner, int id)
        {
            m_Id = id;
            m_Owner = owner;
        }

        public static bool operator ==(NotificationId left, NotificationId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(NotificationId left, NotificationId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(NotificationId other)
        {
            return m_Id == other.m_Id && object.Equals(m_Owner, other.m_Owner);
        }

        public override bool Equals(object obj)
        {
            return obj is NotificationId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_Owner == null ? m_Id : m_Id ^ m_Owner.GetHashCode();
        }
    }
}
