// Stands in for the host framework's object frame: the id of a subscription to the notification service.
using System;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public struct NotificationId : IEquatable<NotificationId>
    {
        public static readonly NotificationId InvalidId = default(NotificationId);

        readonly int m_Id;

        internal NotificationId(int id)
        {
            m_Id = id;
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
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is NotificationId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }
    }
}
