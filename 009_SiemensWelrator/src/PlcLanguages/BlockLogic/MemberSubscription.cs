/*
 * Pairs a NotificationType with a NotificationId. The id's number comes from a static counter that
 * starts at zero, so the first three instances get 0, 1 and 2 in creation order. The id's first
 * constructor argument is always null.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MemberSubscription
    {
        private readonly NotificationType m_NotificationType;
        private static int m_NextFreeNumber;
        private readonly NotificationId m_NotificationId;

        public MemberSubscription(NotificationType notificationType)
        {
            m_NotificationType = notificationType;
            // m_NextFreeNumber is shared by all instances, so each id is created with
            // the next free number.
            m_NotificationId = new NotificationId(null, m_NextFreeNumber++);
        }

        public NotificationId NotificationId
        {
            get { return m_NotificationId; }
        }

        public NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        /// <summary>
        /// This is an overload taking NotificationId, not an override of object.Equals, so
        /// collections that call object.Equals do not use it.
        /// </summary>
        public bool Equals(NotificationId obj)
        {
            return obj.Equals(m_NotificationId);
        }
    }
}
