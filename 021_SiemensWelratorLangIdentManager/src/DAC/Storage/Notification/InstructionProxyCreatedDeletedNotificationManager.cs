/*
 * Collects created and deleted objects from a batch of core object changes and later hands them to
 * notification handlers. CollectRelevantNotifications fills two collections that the other methods
 * read: created objects are grouped by the Id of the object their GetTarget returns, and deleted
 * objects go into one flat list. HasChangesForTarget and HandleNotification then read that state
 * for each handler's target. Created objects reach only handlers whose target matches, while every
 * handler receives the whole deleted list. Nothing in this class clears the collections, so they
 * grow with each call to CollectRelevantNotifications.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Common.Notification.CoreObject;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;

    internal class InstructionProxyCreatedDeletedNotificationManager : NotificationQueueEntry
    {
        public void CollectRelevantNotifications(ICoreObjectNotifications changes)
        {
            // The cast throws InvalidCastException unless changes also implements IObjectChanges
            // with exactly these type arguments.
            var objectChanges = ((Siemens.Welrator.Lang.Common.Notification.IObjectChanges<Siemens.Welrator.Lang.Common.Notification.CoreObject.ICoreObjectNotification, Siemens.Automation.ObjectFrame.ICoreObject, Siemens.Welrator.Lang.Common.Notification.CoreObject.ICoreObjectDescription>)changes).ObjectChanges;
            foreach (var objectChange in objectChanges)
            {
                // The two checks are independent, so an entry flagged both created and deleted is
                // recorded in both collections.
                if (objectChange.Changes.ObjectCreated)
                {
                    ICoreObject changedObject = objectChange.ChangedObject;
                    this.AddObjectToDictionary(changedObject, this.m_CreatedProxiesByTarget);
                }

                if (objectChange.Changes.ObjectDeleted)
                {
                    ICoreObject changedObject = objectChange.ChangedObject;
                    this.m_DeletedProxies.Add(changedObject);
                }
            }
        }

        /// <summary>
        /// Appends to the list for the target's Id and creates that list on first use. For example,
        /// two proxies sharing one target end up in a single two-element list. Duplicates are not
        /// filtered.
        /// </summary>
        private void AddObjectToDictionary(
            ICoreObject coreObject,
            IDictionary<ObjectId, IList<ICoreObject>> dictionary)
        {
            var target = coreObject.GetTarget();
            IList<ICoreObject> list;
            if (dictionary.ContainsKey(target.Id))
            {
                list = dictionary[target.Id];
            }
            else
            {
                list = new List<ICoreObject>();
                dictionary.Add(target.Id, list);
            }

            list.Add(coreObject);
        }

        /// <summary>
        /// Returns true whenever any deletion was collected, whatever the target, because deletions
        /// are not grouped by target.
        /// </summary>
        public bool HasChangesForTarget(ICoreObject target)
        {
            return this.m_DeletedProxies.Count != 0 || this.m_CreatedProxiesByTarget.ContainsKey(target.Id);
        }

        internal static InstructionProxyCreatedDeletedNotificationManager CreateInstance()
        {
            return new InstructionProxyCreatedDeletedNotificationManager();
        }

        private InstructionProxyCreatedDeletedNotificationManager()
            : base(SubscriptionKeys.OnInstructionProxyCreatedDeleted)
        {
            this.m_DeletedProxies = new List<ICoreObject>();
            this.m_CreatedProxiesByTarget = new Dictionary<ObjectId, IList<ICoreObject>>();
        }

        #region Methods

        /// <summary>
        /// createdProxies stays null when nothing was created for this handler's target, so the
        /// handler must accept null there, while the deleted list is never null.
        /// </summary>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            IList<ICoreObject> createdProxies = null;
            if (this.m_CreatedProxiesByTarget.ContainsKey(notificationHandler.Target.Id))
            {
                createdProxies = this.m_CreatedProxiesByTarget[notificationHandler.Target.Id];
            }

            notificationHandler.OnInstructionProxyCreatedDeleted(createdProxies, this.m_DeletedProxies);
        }

        #endregion

        #region Fields

        private readonly IList<ICoreObject> m_DeletedProxies;
        private readonly IDictionary<ObjectId, IList<ICoreObject>> m_CreatedProxiesByTarget;

        #endregion
    }
}
