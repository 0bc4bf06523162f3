/*
 * Holds at most one model-change subscription at a time on the notification service of a core
 * context's persistence. Each Subscribe overload registers a handler for a single object, a
 * collection, one type or several types. Each overload stores the returned id and is ignored while
 * an id is held or when no service was found. Unsubscribe releases the subscription and also drops
 * the service reference.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    public class NotificationData
    {
        #region Properties

        public ICoreContext Context
        {
            get;
            private set;
        }

        public INotificationService NotificationService
        {
            get;
            private set;
        }

        /// <summary>
        /// InvalidId means no subscription is held; it is the only state in which a Subscribe call
        /// registers anything.
        /// </summary>
        public NotificationId NotificationId { get; private set; }

        #endregion

        #region Constructors

        public NotificationData(ICoreContext coreContext)
        {
            // A null context throws here, so Context is never null afterwards.
            ExceptionHelper.ThrowIfNull(coreContext, "coreContext");
            Context = coreContext;
            // The lookup may yield null, in which case every Subscribe call is a no-op.
            NotificationService = BusinessLogicHelper.GetService<INotificationService>(Context.Persistence);
            NotificationId = NotificationId.InvalidId;
        }

        #endregion

        #region Subscription

        /// <summary>
        /// A second call while the first subscription is active keeps the old id and does not
        /// register the new handler.
        /// </summary>
        public void Subscribe(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject coreObject, ModelChangedNotificationHandler notificationHandler)
        {
            if (this.NotificationId == NotificationId.InvalidId &&
                this.NotificationService != null)
            {
                this.NotificationId = this.NotificationService.SubscribeNotification(notificationType, changesOfInterest, coreObject, notificationHandler);
            }
        }

        public void Subscribe(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObjectCollection coreObjectCollection, ModelChangedNotificationHandler notificationHandler)
        {
            if ((this.NotificationId == NotificationId.InvalidId) &&
                (this.NotificationService != null))
            {
                this.NotificationId = this.NotificationService.SubscribeNotification(notificationType, changesOfInterest, coreObjectCollection, notificationHandler);
            }
        }

        public void Subscribe(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler notificationHandler)
        {
            if (this.NotificationId == NotificationId.InvalidId &&
                this.NotificationService != null)
            {
                this.NotificationId = this.NotificationService.SubscribeNotification(notificationType, changesOfInterest, typeId, notificationHandler);
            }
        }

        public void Subscribe(NotificationType notificationType, ModelChangeTypes changesOfInterest, IEnumerable<TypeId> typeIds, ModelChangedNotificationHandler notificationHandler)
        {
            if ((this.NotificationId == NotificationId.InvalidId) &&
                (this.NotificationService != null))
            {
                this.NotificationId = this.NotificationService.SubscribeNotification(notificationType, changesOfInterest, typeIds, notificationHandler);
            }
        }

        /// <summary>
        /// Clearing NotificationService at the end makes every later Subscribe call on this
        /// instance a no-op, even though NotificationId is back to InvalidId.
        /// </summary>
        public virtual void Unsubscribe()
        {
            if (this.NotificationId != NotificationId.InvalidId)
            {
                this.NotificationService.UnsubscribeNotification(this.NotificationId);
                this.NotificationId = NotificationId.InvalidId;
            }

            this.NotificationService = null;
        }

        #endregion
    }
}
