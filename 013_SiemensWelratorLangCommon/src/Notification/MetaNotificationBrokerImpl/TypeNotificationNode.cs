/*
 * Shares one notification service subscription among all meta subscriptions registered for one
 * descriptor. The service subscription is opened when the first subscription is added, and closed
 * when the last one is removed or Clear is called. For each batch of model changes, ChangeHandler
 * converts the batch to core object changes and builds one meta notification per subscription
 * whose description matches a change. It then notifies at once or, while suspended, holds the
 * notifications back until Resume.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.Basics.Notification;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification.MetaDescription;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
	/// <summary>
	/// Node that accepts one instance of every notifier according to its type.
	/// All subscriptions with the descriptor metaDescription are handled by this node.
	/// </summary>
	internal class TypeNotificationNode : INotificationNode
	{
		readonly NotificationDescriptor m_NotificationDescriptor;
		readonly ICoreObjectLookup m_InstanceLookup;
		readonly INotificationService m_NotificationService;
		readonly IList<IMetaSubscription> m_Subscriptions;
		NotificationId m_NotificationId = NotificationId.InvalidId;
		bool m_IsSuspended = false;
		readonly IDictionary<IMetaSubscription, IMetaNotification> m_SuspendedNotifications;
		/// <summary>
		/// Passed as the change mask on every service subscription this node opens.
		/// </summary>
		static ModelChangeTypes s_ChangesOfInterest = (ModelChangeTypes)127;


		public bool IsEmpty { get { return(m_Subscriptions.Count == 0); } }

		public NotificationDescriptor Descriptor { get { return m_NotificationDescriptor; } }

		public TypeNotificationNode(ICoreObjectLookup instanceLookup,
			INotificationService notificationService,
			NotificationDescriptor descriptor)
		{
			m_InstanceLookup = instanceLookup;
			m_NotificationService = notificationService;
			m_NotificationDescriptor = descriptor;
			m_Subscriptions = new List<IMetaSubscription>();
			m_SuspendedNotifications = new Dictionary<IMetaSubscription, IMetaNotification>();
		}

		#region INotificationNode
		public void AddSubscription(IMetaSubscription subscription)
		{
			// Duplicates are ignored, so each subscription gets at most one notification per
			// batch.
			if (m_Subscriptions.Contains(subscription))
				return;
			m_Subscriptions.Add(subscription);
			CheckSubscribe();
		}

		public void RemoveSubscription(IMetaSubscription subscription)
		{
			if (!m_Subscriptions.Contains(subscription))
				return;
			m_Subscriptions.Remove(subscription);
			CheckSubscribe();
		}

		public void Clear()
		{
			// Closes the service subscription directly, because clearing the list does not go
			// through CheckSubscribe.
			Unsubscribe();
			m_Subscriptions.Clear();
		}

		public void Suspend()
		{
			// Only sets a flag. The service subscription stays open, and ChangeHandler keeps
			// gathering notifications into m_SuspendedNotifications.
			m_IsSuspended = true;
		}

		public void Resume(bool sendNotifications)
		{
			m_IsSuspended = false;
			if (m_SuspendedNotifications.Count == 0)
				return;

			if (sendNotifications)
			{
				foreach (var notification in m_SuspendedNotifications.Values)
				{
					notification.Notify();
				}
			}
			// Held notifications are dropped whether or not they were sent, so Resume(false)
			// discards everything gathered during the suspension.
			m_SuspendedNotifications.Clear();
		}
		#endregion

		void CheckSubscribe()
		{
			if (m_Subscriptions.Count > 0)
				Subscribe();
			else
				Unsubscribe();
		}

		void Subscribe()
		{
			// This check stops repeated adds from opening a second service subscription.
			// Unsubscribe resets the id, so a later add can open it again.
			if (m_NotificationId == NotificationId.InvalidId)
			{
				m_NotificationId = m_NotificationService.SubscribeNotification(m_NotificationDescriptor.TypeOfNotification,
					s_ChangesOfInterest,
					m_NotificationDescriptor.ValidTypes,
					ChangeHandler);
			}
		}

		void Unsubscribe()
		{
			if (m_NotificationId != NotificationId.InvalidId)
			{
				m_NotificationService.UnsubscribeNotification(m_NotificationId);
				m_NotificationId = NotificationId.InvalidId;
			}
		}

		void ChangeHandler(
			NotificationType notificationType, ModelChangeTypes modelChangeTypes,
			IModelChanges modelChanges)
		{
			if (m_NotificationId == NotificationId.InvalidId)
				return; // Notification was already unsubscribed, return to avoid crash
			var coreObjectChanges = CoreObjectChange.ToCoreObjectChangesList(m_InstanceLookup,
				notificationType, modelChanges, m_NotificationId);
			var subscriptionToChanges = GetSubscriptionsToNotify(coreObjectChanges);
			if (m_IsSuspended)
			{
				foreach (var metaSubscription in subscriptionToChanges.Keys)
				{
					// A subscription already held back is skipped because InitialiseNotification
					// returned that same held notification, and the new changes were already added
					// to it.
					if(!m_SuspendedNotifications.ContainsKey(metaSubscription))
						m_SuspendedNotifications.Add(metaSubscription, subscriptionToChanges[metaSubscription]);
				}
			}
			else
			{
				foreach (var subscription in subscriptionToChanges)
				{
					subscription.Value.Notify();
				}
			}
		}

		Dictionary<IMetaSubscription, IMetaNotification> GetSubscriptionsToNotify(IList<ICoreObjectChange> coreObjectChanges)
		{
			var result = new Dictionary<IMetaSubscription, IMetaNotification>();
			foreach (var metaSubscription in m_Subscriptions)
			{
				// Lazy, so a notification is created or fetched only when a change matches.
				// Subscriptions with no match are left out of the result. For example, two
				// subscriptions where only one matches a creation give a one-entry dictionary.
				var notification = new Lazy<IMetaNotification>(() => InitialiseNotification(metaSubscription));
				var metaDescription = metaSubscription.Description;
				foreach (var coreObjectChange in coreObjectChanges)
				{
					if (metaDescription.MatchesCreation(coreObjectChange))
						notification.Value.AddCreation(coreObjectChange.ObjectId);
					if (metaDescription.MatchesDeletion(coreObjectChange))
						notification.Value.AddDeletion(coreObjectChange.ObjectId);
					// Attribute and link matching run only when the change reports such changes.
					// Each matching entry is added to the notification separately.
					if (coreObjectChange.IsAttributesChanged)
					{
						foreach (var attributeChange in metaDescription.GetMatchingAttributeChanges(coreObjectChange))
						notification.Value.AddAttributeChange(attributeChange.Item1, attributeChange.Item2);
					}
					if (coreObjectChange.IsLinksChanged)
					{
						foreach (var linkChange in metaDescription.GetMatchingLinkChanges(coreObjectChange))
							notification.Value.AddLinkChange(linkChange.Item1, linkChange.Item2);
					}
				}
				if (notification.IsValueCreated)
					result.Add(metaSubscription, notification.Value);
			}
			return result;
		}

		IMetaNotification InitialiseNotification(IMetaSubscription metaSubscription)
		{
			// Returning the held notification lets changes from later batches during a suspension
			// accumulate in one object instead of a new one.
			if (m_SuspendedNotifications.ContainsKey(metaSubscription))
				return m_SuspendedNotifications[metaSubscription];
			return metaSubscription.Description.CreateMetaNotification();
		}
	}
}
