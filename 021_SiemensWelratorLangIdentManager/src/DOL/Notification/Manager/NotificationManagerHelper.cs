/*
 * Static overloads that each build a new subscription collection from an existing one, one
 * overload per collection shape used for ident and undo notification subscriptions.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
    using System;

    /// <summary>
    /// Tool class for NotificationManagers
    /// </summary>
    internal static class NotificationManagerHelper
    {
        #region public methods
        /// <summary>
        /// Creates a copy 
        /// </summary>
        public static PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> CopySubscriptions(PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> subscriptions)
        {
            // Two levels are rebuilt here: a new outer dictionary and, for each key, a new list
            // filled from the original list; the keys and manager objects are the same instances
            // as in the source.
            PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> subscriptionsCopy = new PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>();

            foreach (System.Collections.Generic.KeyValuePair<ICoreObject, PEList<IIdentLocalNotificationManager>> item in subscriptions)
            {
                PEList<IIdentLocalNotificationManager> subscribersCopy = new PEList<IIdentLocalNotificationManager>(item.Value);
                subscriptionsCopy.Add(item.Key, subscribersCopy);
            }

            return (subscriptionsCopy);
        }

        /// <summary>
        /// This overload and the two after it build one new collection from the source, with no
        /// inner level to rebuild.
        /// </summary>
        public static PEDictionary<ObjectId, ILocalUndoNotificationManager> CopySubscriptions(PEDictionary<ObjectId, ILocalUndoNotificationManager> subscriptions)
        {
            return new PEDictionary<ObjectId, ILocalUndoNotificationManager>(subscriptions);
        }

        public static PEDictionary<Guid, IGlobalUndoNotificationHandler> CopySubscriptions(PEDictionary<Guid, IGlobalUndoNotificationHandler> subscriptions)
        {
            return new PEDictionary<Guid, IGlobalUndoNotificationHandler>(subscriptions);
        }
        public static PEList<IIdentLocalNotificationManager> CopySubscriptions(PEList<IIdentLocalNotificationManager> subscriptions)
        {
            return new PEList<IIdentLocalNotificationManager>(subscriptions);
        }
        #endregion
    }
}
