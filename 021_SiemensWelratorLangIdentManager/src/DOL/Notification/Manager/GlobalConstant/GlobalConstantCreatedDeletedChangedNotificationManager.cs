using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants; 
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant
{
    /// <summary>
    /// The relevant notifications for ident manager are only create, delete and modifications of the tag constants.
    /// CRUDs on the other constant types (e.g. enum constants) are handled elsewhere.
    /// </summary>
    internal class GlobalConstantCreatedDeletedChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Description of all changed constants (in depth).
        /// </summary>
        private GlobalConstantChanges m_ChangedConstants;

        /// <summary>
        /// Stores all created constants.
        /// </summary>
        private readonly List<ICoreObject> m_CreatedConstants;

        /// <summary>
        /// Stores all deleted constants.
        /// </summary>
        private readonly List<ICoreObject> m_DeletedConstants;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public GlobalConstantCreatedDeletedChangedNotificationManager()
            : base(SubscriptionKeys.OnTagConstantCreatedDeletedChanged)
        {
            // Null means nothing was modified; HasChanges and HandleNotification test for null
            // instead of an empty collection.
            m_ChangedConstants = null;
            m_CreatedConstants = new List<ICoreObject>();
            m_DeletedConstants = new List<ICoreObject>();
        }

        /// <summary>
        /// Collects the relevant changes (create, delete, modify) out of the IGlobalConstantChanges object.
        /// </summary>
        /// <param name="changes"></param>
        public void CollectRelevantNotifications(IGlobalConstantChanges changes)
        {
            foreach (var change in changes.Changes)
            {
                var changeType = change.Value;
                var globalConstant = change.Key;
                IList<NotificationChangeTypes> constantChanges = new List<NotificationChangeTypes>();
                bool containsNameChanged = false;

                // The change value is a flag set, so a single entry can be created, deleted and
                // modified at once; each flag is checked on its own.
                if (changeType.HasFlag(GlobalConstantChangeTypes.Create))
                {
                    var iCoreObject = globalConstant.ToCoreObject();
                    // A constant reported twice in one batch is added only once, which keeps
                    // handlers from processing it twice.
                    if(!m_CreatedConstants.Contains(iCoreObject))
                        m_CreatedConstants.Add(iCoreObject);
                }

                if (changeType.HasFlag(GlobalConstantChangeTypes.Delete))
                {
                    var iCoreObject = globalConstant.ToCoreObject();
                    if (!m_DeletedConstants.Contains(iCoreObject))
                        m_DeletedConstants.Add(iCoreObject);
                }

                if (changeType.HasFlag(GlobalConstantChangeTypes.Name))
                {
                    constantChanges.Add(NotificationChangeTypes.Name);
                    containsNameChanged = true;
                }

                if (changeType.HasFlag(GlobalConstantChangeTypes.Type))
                {
                    constantChanges.Add(NotificationChangeTypes.Type);
                }

                if (changeType.HasFlag(GlobalConstantChangeTypes.Value))
                {
                    constantChanges.Add(NotificationChangeTypes.Value);
                }

                if (changeType.HasFlag(GlobalConstantChangeTypes.FailSafe))
                {
                    constantChanges.Add(NotificationChangeTypes.IsFailSafe);
                }

                // Create and delete flags never reach this list, so a constant that was only
                // created or deleted is not recorded as modified.
                if (constantChanges.Count != 0)
                {
                    if (m_ChangedConstants == null)
                        m_ChangedConstants = new GlobalConstantChanges();

                    // The modified entry is keyed by the IM constant wrapper, whereas creates and
                    // deletes are keyed by the core object.
                    var imConstant = ImConstantFactory.GetImConstant(globalConstant);
                    m_ChangedConstants.AddChangedTagConstant(imConstant, constantChanges, containsNameChanged);
                }
            }
        }

        /// <summary>
        /// Indicates, whether there are global constant transaction relevant notification entries in the runtime event's existing.
        /// </summary>
        /// <returns></returns>
        public bool HasChanges()
        {
            // True as soon as any create, delete or modification was collected; the caller skips
            // dispatch when this is false.
            return m_ChangedConstants != null || m_CreatedConstants.Count > 0 || m_DeletedConstants.Count > 0;
        }


        /// <summary>
        /// Called by the NotificationManager's NotificationQueue, to signal there are notifications, that can be handled.
        /// </summary>
        /// <param name="notificationHandler"></param>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // Any pending transaction is dealt with before a new one is opened below.
            notificationHandler.CheckAndHandleOpenTransaction();

            var eventDispatcher = notificationHandler.GetActiveEventDispatcher();

            // All three callbacks run inside one transaction, so handlers see deletes,
            // modifications and creates as a single unit.
            using (notificationHandler.Transaction())
            {
                // Deletes go first and creates last, so a name freed by a deletion is already
                // released when a new symbol claims it.
                if (m_DeletedConstants.Count > 0)
                {
                    notificationHandler.OnTagConstantDeleted(m_DeletedConstants, eventDispatcher);
                }

                if (m_ChangedConstants != null)
                {
                    notificationHandler.OnTagConstantModified(m_ChangedConstants.ChangedConstants, eventDispatcher);
                }

                if (m_CreatedConstants.Count > 0)
                {
                    notificationHandler.OnTagConstantCreated(m_CreatedConstants, eventDispatcher);
                }
            }
        }
    }
}
