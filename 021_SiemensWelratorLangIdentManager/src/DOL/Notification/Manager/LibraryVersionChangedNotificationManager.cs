/*
 * Turns library version storage events into a data-free "library version changed" callback for
 * each affected controller target. CollectRelevantNotifications records the event's controller
 * target only when the event requests notification, and it keeps the list free of duplicates.
 * HasChangesForTarget and HandleNotification both test membership in that list. HandleNotification
 * calls OnLibraryVersionChanged inside the handler's transaction.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class LibraryVersionChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Holds the controller targets that reported a change, each at most once.
        /// </summary>
        private readonly IList<ICoreObject> m_LibraryVersionChangedTargets;

        private LibraryVersionChangedNotificationManager()
            : base(SubscriptionKeys.OnBlockCreatedDeleted)
        {
            m_LibraryVersionChangedTargets = new List<ICoreObject>();
        }

        internal static LibraryVersionChangedNotificationManager CreateInstance()
        {
            return new LibraryVersionChangedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // Repeating the membership test means a handler whose target was not recorded gets no
            // callback, even without the dispatcher's prior filter.
            if (!m_LibraryVersionChangedTargets.Contains(notificationHandler.Target))
            {
                return;
            }
            using (notificationHandler.Transaction())
            {
                notificationHandler.OnLibraryVersionChanged();
            }
        }
        public void CollectRelevantNotifications(LVSStorageChangedEventArgs e)
        {
            // With DoNotification false the list stays empty, so HasChangesForTarget is false for
            // every target.
            if (!e.DoNotification)
            {
                return;
            }
            // Skipping a known target keeps a single entry even when several events on this
            // instance name the same controller.
            if (m_LibraryVersionChangedTargets.Contains(e.ControllerTarget))
            {
                return;
            }

            m_LibraryVersionChangedTargets.Add(e.ControllerTarget);
        }

        public bool HasChangesForTarget(ICoreObject target)
        {
            return m_LibraryVersionChangedTargets.Contains(target);
        }
    }
}
