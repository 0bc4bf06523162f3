/*
 * Records one change to a target instance for a subscriber: the notification type, the instance
 * proxy and a description of what changed. Changes returns the same description object that
 * NotificationDescription holds, so attributes added later through AddAttributeChange show up
 * there.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    internal class TargetChange : ITargetChange
    {
        internal TargetNotificationDescription NotificationDescription;

        public TargetChange(NotificationType notificationType, IIpiTargetInstanceProxy ipiTargetInstanceProxy, TargetNotificationDescription changes)
        {
            ChangedObject = ipiTargetInstanceProxy;
            NotificationDescription = changes;
            NotificationType = notificationType;
        }

        public NotificationType NotificationType { get; private set; }

        
        public IIpiTargetNotificationDescription Changes { get { return NotificationDescription; } }

        public IIpiTargetInstanceProxy ChangedObject { get; private set; }

        /// <summary>
        /// Forwarding to the description keeps the attribute list free of duplicates, since the
        /// description adds each attribute only once.
        /// </summary>
        public void AddAttributeChange(IpiTargetAttributes changedAttribute)
        {
            NotificationDescription.AddAttributeChange(changedAttribute);
        }
    }
}
