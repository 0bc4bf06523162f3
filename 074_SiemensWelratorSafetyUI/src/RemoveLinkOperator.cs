using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Raises CoreLinkChanged when a link of the given relation is removed from the watched core
    /// object. Dispose it to end the subscription.
    /// </summary>
    internal sealed class RemoveLinkOperator : IDisposable
    {
        #region Fields
        private readonly ICoreObject m_Core;
        private readonly RelationId m_Rid;
        private NotificationId m_NotificationId;
        private readonly INotificationService m_NotificationService;
        #endregion
        #region Properties
        ///<summary> True indicates that changes to the Links should be evaluated including the Links to TRefs otherwise false. </summary>
        private bool IncludeTrefs { get; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Creates an instance of <see cref="RemoveLinkOperator"/>.
        /// </summary>
        /// <param name="coreObject">The core object providing the source link for the notification.</param>
        /// <param name="relationId">RelationId used for filtering the link change.</param>
        /// <param name="notificationService">Is used to register the notification handle for the critical link removal.</param>
        /// <param name="includeTrefs">True indicates that changes to the Links should be evaluated including the Links to TRefs otherwise false.</param>
        public RemoveLinkOperator(ICoreObject coreObject, RelationId relationId, INotificationService notificationService, bool includeTrefs = true)
        {
            m_Core = coreObject;
            m_Rid = relationId;
            m_NotificationService = notificationService;
            IncludeTrefs = includeTrefs;
            EventingInit();
        }
        #endregion
        #region IDisposable Members
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventingDispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #region Private
        private void EventingInit()
        {
            // Without a service or a core object nothing is subscribed and the event never fires;
            // disposing such an instance is still allowed.
            if (m_NotificationService is null) return;
            if (m_Core is null) return;

            m_NotificationId = m_NotificationService.SubscribeNotification(NotificationType.CoreObject, ModelChangeTypes.Link, m_Core, OnLinkChanged);
        }

        private void EventingDispose()
        {
            m_NotificationService?.UnsubscribeNotification(m_NotificationId);
        }

        private void OnLinkChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (modelChanges is null)
            {
                return;
            }
            // Each changed object is checked on its own, so one notification can raise
            // CoreLinkChanged more than once.
            foreach (var objId in modelChanges.GetChangedObjects(m_NotificationId))
            {
                var objectChanges = modelChanges.GetObjectChanges(objId);
                if (objectChanges is null)
                {
                    // A null change set is skipped; the other changed objects in the same
                    // notification are still checked.
                    continue;
                }

                var removedLinks = objectChanges.GetChangedLinks().Where(c => c.IsRemoved);
                var found = false;
                ILinkChange change = null;
                foreach (var r in removedLinks)
                {
                    // Only the first removed link with the matching relation is looked at; later
                    // matches in the same object are ignored.
                    found = r.Relation.Id == m_Rid;
                    if (found)
                    {
                        change = r;
                        break;
                    }
                }

                if (found)
                {
                    // When TRefs are excluded, a removal whose destination is a TRef raises no
                    // event.
                    if (IncludeTrefs || !change.LinkDestination.IsTRef)
                    {
                        FireCoreLinkChanged();
                    }
                }
            }
        }

        private void FireCoreLinkChanged()
        {
            CoreLinkChanged?.Invoke(this, new EventArgs());
        }

        ///<summary>
        /// Link changed with specified source and relation.
        /// </summary>
        public event EventHandler CoreLinkChanged;
        #endregion
    }
}
