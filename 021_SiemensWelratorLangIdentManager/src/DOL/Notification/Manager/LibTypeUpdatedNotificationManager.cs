/*
 * Hands the library types updated by a data structure change to the handler of each affected
 * target. CollectRelevantNotifications keeps the event's dictionary, which maps a target object to
 * its updated objects. HasChangesForTarget lets the dispatcher skip targets that have no entry.
 * HandleNotification then passes only that target's own list to the handler inside one
 * transaction.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class LibTypeUpdatedNotificationManager : NotificationQueueEntry
    {
        // The DAC objects corresponding to those MDD objects (given by the dictionary's key)
        // that were updated by a data structure change.
        IDictionary<ICoreObject, IList<ICoreObject>> m_UpdatedLibTypes;

        private LibTypeUpdatedNotificationManager()
            : base(SubscriptionKeys.OnLibTypeUpdated)
        {
        }

        internal static LibTypeUpdatedNotificationManager CreateInstance()
        {
            return new LibTypeUpdatedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // The guard is needed because the indexer below would fail for a target without an
            // entry, since an IDictionary indexer throws KeyNotFoundException for a missing key.
            if (!HasChangesForTarget(notificationHandler.Target))
            {
                return;
            }
            using (notificationHandler.Transaction())
            {
                notificationHandler.OnUserDefinedLibraryTypesUpdated(m_UpdatedLibTypes[notificationHandler.Target]);
            }
        }

        public void CollectRelevantNotifications(UserDefinedLibraryTypesUpdatedEventArgs e)
        {
            // The field takes the event's dictionary reference rather than building its own map,
            // and a later call replaces it, so the instance reflects only the most recent event.
            m_UpdatedLibTypes = e.UpdatedObjects;
        }

        public bool HasChangesForTarget(ICoreObject target)
        {
            // The field is assigned only in CollectRelevantNotifications, so call that before
            // asking about targets.
            return m_UpdatedLibTypes.ContainsKey(target);
        }
    }
}
