using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
	/// <summary>
	/// Watches a single core object through three notification registrations (write, update, read)
	/// that share one change mask and one handler, and forwards relevant changes to its
	/// subscriptions.
	/// </summary>
	internal class CoreObjectSubscriptionNode : SubscriptionNode
	{
        // Changes of interest define the notification mask for all subscriptions to the core object.
        private const ModelChangeTypes s_ChangesOfInterest = (ModelChangeTypes)95;

		/// <summary>
		/// Is used to track if the instance has been disposed.
		/// </summary>
		/// <remarks>
		/// This member must not be accessed or changed without owning the broker lock.
		/// </remarks>
		private bool m_Disposed;
		
		/// <summary>
		/// The object id of the core object which the instance observes.
		/// </summary>
		private readonly ObjectId m_CoreObjectId;
        internal Automation.ObjectFrame.ObjectId CoreObjectId => m_CoreObjectId;

		/// <summary>
		/// InvalidId marks "not registered"; Subscribe and Unsubscribe rely on this to stay
		/// idempotent, so these fields must be reset after each unsubscription.
		/// </summary>
		private NotificationId m_WriteNotificationId = NotificationId.InvalidId;
		private NotificationId m_UpdBlNotificationId = NotificationId.InvalidId;
		private NotificationId m_ReadNotificationId = NotificationId.InvalidId;

		/// <summary>
		/// Created the CoreObjectSubscriptionNode instance.
		/// </summary>
		/// <param name="broker">The notification-broker instance to which the instance belongs.</param>
		/// <param name="relationSubscriptionToken">The relations subscription token.</param>
		/// <param name="notificationService">The notification service instance to which the
		/// node should subscribe its OF notifications.</param>
		/// <param name="suspended">Indicates if the instance should be suspended.</param>
		/// <param name="coreObject">The core object to be observed by this instance.</param>
		public CoreObjectSubscriptionNode(CoreObjectNotificationBroker broker,
			ISubscriptionToken relationSubscriptionToken,
			INotificationService notificationService, bool suspended, ICoreObject coreObject)
			: base(broker, relationSubscriptionToken, notificationService, suspended)
		{
			m_CoreObjectId = coreObject.Id;
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// A second Dispose call skips the flag update but still reaches base.Dispose
				// through the finally block.
				if (m_Disposed)
				{
					return;
				}
				m_Disposed = true;
				
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Notifies the instance that an object has been created and therefore forces it to check if
		/// the created object constitutes a change that needs to be notified to  its subscriptions.
		/// </summary>
		/// <param name="invalidationHandle">The invalidation handle.</param>
		/// <param name="notificationType">Type of the notification.</param>
		/// <param name="modelChanges">The model changes collection.</param>
		/// <param name="subscribe">Controls if the instance should subscribe for notifications for
		/// the newly created object (required for detecting changes relevant for inter-BL-subscriptions).</param>
		public void ObjectCreated(
            InvalidationHandle invalidationHandle, NotificationType notificationType,
            IModelChanges modelChanges, bool subscribe)
		{
			if (m_Disposed)
			{
				return;
			}

			// Subscribing before notifying lets the node receive later changes to the newly
			// created object while it keeps watching it.
			if (subscribe)
			{
				Subscribe();
			}

		    foreach (Subscription subscription in Subscriptions.Values)
		    {
		        subscription.ObjectCreatedViaLinkChange(m_CoreObjectId,
		            ShouldSubscriptionBeSuspended(subscription));
		    }

            // No entry for the core object in this change set means nothing beyond the creation
            // notice above needs to be reported.
            var objectChanges = modelChanges.GetObjectChanges(m_CoreObjectId);
			if (objectChanges == null)
			{
				return;
			}

			var changeObject = CoreObjectChange.CreateFromObjectId(
				Broker.CoreContext, invalidationHandle, m_CoreObjectId, notificationType, objectChanges);

			if (changeObject.IsLinksChanged && RelationSubscriptions.Count > 0)
			{
				UpdateLinkChanges(changeObject, RelationSubscriptions);
			}
			// While suspended, only data-provider subscriptions are notified, and only if their
			// suspension is ignored; all others get nothing here.
			if (IsSuspended)
			{
				if (IgnoreDeclarationDataProviderSuspension)
				{
					NotifySubscriptions(changeObject, true);
				}
				return;
			}
			NotifySubscriptions(changeObject);
		}

        private void NotifySubscriptions(
            ICoreObjectChange coreObjectChange,
            bool notifyDataProviderOnly = false)
        {
            var subscriptions =
                GetSubscriptionsToNotify(coreObjectChange);
		    // The out parameter is discarded, so in this mode only the subscriptions returned by
		    // ExtractDataProviderSubscriptions are notified.
		    if (notifyDataProviderOnly)
		    {
		        subscriptions = ExtractDataProviderSubscriptions(subscriptions, out _);
		    }
		    foreach (Subscription subscription in subscriptions)
		    {
		        subscription.Notify();
		    }
        }

		/// <summary>
		/// Refreshes the subscription using the current layout of the links of its core object.
		/// Existing subscribers are informed and some of them might unsubscribe due to invalid
		/// subscriptions.
		/// </summary>
		public override void RefreshSubscriptions()
		{
			Subscribe();
		}

		public override string ToString()
		{
			var output = new StringBuilder(base.ToString());
			output.Append(" CO: " + m_CoreObjectId);
			output.Append(" Disposed: " + m_Disposed);
			return output.ToString();
		}

	    public override IEnumerable<ObjectId> ObservedObjectIds => new[] {m_CoreObjectId};

	    /// <summary>
		/// Adds the subscription to the strong list of subscriptions.
		/// The lock for the broker instance must be obtained before this method can be called.
		/// The lock will be taken by the calling method AddSubscription.
		/// </summary>
		/// <param name="subscription">The subscription to be added.</param>
		protected override void PreAddSubscription(Subscription subscription)
		{
		}

		protected override void PostAddSubscription(Subscription subscription)
		{
			// Registration is only made once at least one subscription exists, so an empty node
			// never holds notification ids.
			if (!IsEmpty())
			{
				Subscribe();
			}
		}

        protected override void PreRemoveSubscription(Subscription subscription)
        {
        }

        protected override void PostRemoveSubscription(Subscription subscription)
        {
            // Dropping the last subscription releases all three registrations; a later add
            // registers them again.
            if (IsEmpty())
            {
                Unsubscribe();
            }
        }

		protected override void Subscribe()
        {
			// Subscribe throws once disposed, unlike the change callbacks, which return silently.
			if (m_Disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			// The object is looked up on each call; the registrations that already exist are kept,
			// so only the missing types are added.
			var coreObject = Broker.CoreContext.LookupInstance(m_CoreObjectId);
			if (m_WriteNotificationId == NotificationId.InvalidId)
			{
				m_WriteNotificationId = 
                    NotificationService.SubscribeNotification(NotificationType.Write, s_ChangesOfInterest, coreObject, OnChangeHandler);
			}

			if (m_UpdBlNotificationId == NotificationId.InvalidId)
			{
				m_UpdBlNotificationId = 
                    NotificationService.SubscribeNotification(NotificationType.Update, s_ChangesOfInterest, coreObject, OnChangeHandler);
			}

			if (m_ReadNotificationId == NotificationId.InvalidId)
			{
				m_ReadNotificationId = 
                    NotificationService.SubscribeNotification(NotificationType.Read, s_ChangesOfInterest, coreObject, OnChangeHandler);
			}
		}

		protected override void Unsubscribe()
        {
			// Unsubscribe
			if (m_WriteNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_WriteNotificationId);
				m_WriteNotificationId = NotificationId.InvalidId;
			}

			if (m_UpdBlNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_UpdBlNotificationId);
				m_UpdBlNotificationId = NotificationId.InvalidId;
			}

			if (m_ReadNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_ReadNotificationId);
				m_ReadNotificationId = NotificationId.InvalidId;
			}
		}

		/// <summary>
		/// Is the callback which is invoked when a change related to the core object occurred.
		/// </summary>
		/// <param name="notificationType">The notification type.</param>
		/// <param name="modelChangeTypes">The model changes.</param>
		/// <param name="modelChanges">The collection of model changes.</param>
		private void OnChangeHandler(
            NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
		{
			if (m_Disposed)
			{
				return;
			}
			var objectChanges = modelChanges.GetObjectChanges(m_CoreObjectId);
			if (objectChanges == null)
			{
				return;
			}

			// The invalidation handle lives only for building and processing this one change; the
			// change object must not be used after the using block.
			using (var invalidationHandle = new InvalidationHandle(true))
			{
				var changeObject = CoreObjectChange.CreateFromObjectId(
					Broker.CoreContext, invalidationHandle, m_CoreObjectId, notificationType,
					objectChanges);
				ProcessCoreObjectChange(notificationType, changeObject);
			}
		}

		private void ProcessCoreObjectChange(NotificationType notificationType,
			ICoreObjectChange changeObject)
		{
			// Relation subscriptions are updated before any suspension check, so link changes are
			// tracked even while suspended.
			if (changeObject.IsLinksChanged && RelationSubscriptions.Count > 0)
			{
				UpdateLinkChanges(changeObject, RelationSubscriptions);
			}
			if (IsSuspended)
			{
				// While suspended, write changes are queued in SuspendedSubscriptions instead of
				// being delivered; any update or read notice resumes the node instead.
				if (notificationType == NotificationType.Write)
				{
					if (IgnoreDeclarationDataProviderSuspension)
					{
						var subscriptions = GetSubscriptionsToNotify(changeObject);
						subscriptions =
							ExtractDataProviderSubscriptions(subscriptions, out var dataProviderSubs);
						// Data-provider subscriptions are queued while the remaining ones are
						// notified right away.
						Collections.AddRange(SuspendedSubscriptions, dataProviderSubs);
						NotifySubscriptions(subscriptions);
					}
					else
					{
						Collections.AddRange(SuspendedSubscriptions,
							GetSubscriptionsToNotify(changeObject));
					}
				}
				else
				{
					Resume(false);
				}
			}
			else
			{
				var subscriptions = GetSubscriptionsToNotify(changeObject);
				subscriptions = ExtractDataProviderSubscriptions(subscriptions, out var dataProviderSubscriptions);
				// Ordinary subscriptions are notified before data-provider subscriptions.
				NotifySubscriptions(subscriptions);
				NotifySubscriptions(dataProviderSubscriptions);
			}
			// Deletion is handled only on read notices, after the subscribers have already been
			// notified of the change.
			if (notificationType == NotificationType.Read && changeObject.IsDeleted)
			{
				ObjectDeleted(changeObject);
			}
		}

        private void ObjectDeleted(ICoreObjectChange coreObjectChange)
        {
            // Unsubscribing first stops further callbacks for a deleted object before the
            // subscriptions and broker are told about the deletion.
            Unsubscribe();
            foreach (Subscription subscription in Subscriptions.Values)
            {
                subscription.ObjectDeletedViaLinkChange(coreObjectChange.ObjectId);
            }
            Broker.Suspend(this,coreObjectChange.GetDeletedCoreObject());
        }
	}
}
