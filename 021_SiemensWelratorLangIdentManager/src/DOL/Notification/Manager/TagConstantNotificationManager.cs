/*
 * Sits between per-target local notification managers and the object frame notification service
 * for the tag constant data type. The first Subscribe registers two model notifications, one for
 * creation and deletion and one for changes. The last Unsubscribe removes both and clears the
 * captured services. Each incoming notification builds a fresh collector and fills it from the
 * batch. It then calls every subscriber whose target the collector reports as changed.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	using System.Collections.Generic;

	using Siemens.Automation.DomainModel;
	using Siemens.Automation.DomainServices.Interfaces;

	using Siemens.Automation.Basics.Collections.Generic;
	using Manager.GlobalConstant;
	using Manager.Interfaces;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Notification;

	internal class TagConstantNotificationManager : IGlobalConstantNotificationManager
	{
		#region Constructor

		/// <summary>
		/// All service fields stay empty until the first subscriber arrives.
		/// </summary>
		public TagConstantNotificationManager()
		{
			m_Subscriptions =
				new PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>();
			m_Changed_NotificationId = NotificationId.InvalidId;
			m_CreatedDeleted_NotificationId = NotificationId.InvalidId;
			m_OFNotificationService = null;
			m_DeclarationDataProviderForTags = null;
			m_Context = null;
		}

		#endregion

		#region IGlobalConstantNotificationManager members

		public bool HasSubscriptions { get { return m_Subscriptions.Count != 0; } }

		public void Subscribe(IIdentLocalNotificationManager localNotificationManager,
			IRequiredServicesForDoNotificationSubscription serviceProvider)
		{
			// Only the first subscriber supplies the notification service, data provider and
			// context; the serviceProvider of any later subscriber is ignored. The context of that
			// first subscriber's target is then used to resolve objects for all targets.
			if (m_Subscriptions.Count == 0)
			{
				m_OFNotificationService =
					serviceProvider.TryGetObjectFrameNotificationService();
				m_Context = localNotificationManager.Target.Context;

				m_DeclarationDataProviderForTags =
					serviceProvider.GetDeclarationDataProviderForTags();

				m_CreatedDeleted_NotificationId =
					m_OFNotificationService.SubscribeNotification(NotificationType.Model,
						ModelChangeTypes.Created
							| ModelChangeTypes.Deleted,
						WelratorConstantTagData.TypeId,
						new ModelChangedNotificationHandler(OnTagConstantCreatedDeleted));
				m_Changed_NotificationId =
					m_OFNotificationService.SubscribeNotification(NotificationType.Model,
						ModelChangeTypes.Changed, WelratorConstantTagData.TypeId,
						new ModelChangedNotificationHandler(OnTagConstantChanged));
			}

			// Subscribers are grouped by target, and adding the same manager twice keeps a single
			// entry.
			if (m_Subscriptions.ContainsKey(localNotificationManager.Target))
			{
				PEList<IIdentLocalNotificationManager> subscribers =
					m_Subscriptions[localNotificationManager.Target];

				if (!subscribers.Contains(localNotificationManager))
				{
					subscribers.Add(localNotificationManager);
				}
			}
			else
			{
				PEList<IIdentLocalNotificationManager> subscribers =
					new PEList<IIdentLocalNotificationManager>();
				subscribers.Add(localNotificationManager);
				m_Subscriptions.Add(localNotificationManager.Target, subscribers);
			}
		}

		public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
		{
			// Returning early here keeps an unsubscribe without any prior subscribe from reaching
			// the still-null notification service.
			if (m_Subscriptions.Count == 0)
			{
				return;
			}

			if (m_Subscriptions.ContainsKey(localNotificationManager.Target))
			{
				PEList<IIdentLocalNotificationManager> subscribers =
					m_Subscriptions[localNotificationManager.Target];

				if (subscribers.Contains(localNotificationManager))
				{
					subscribers.Remove(localNotificationManager);

					// An emptied target list is dropped, so HasSubscriptions and the count check
					// below reflect only targets with live subscribers.
					if (subscribers.Count == 0)
					{
						m_Subscriptions.Remove(localNotificationManager.Target);
					}
				}
			}

			// When the last subscriber leaves, both ids are reset to InvalidId and the services
			// are cleared, so a later Subscribe registers again from scratch.
			if (m_Subscriptions.Count == 0)
			{
				m_OFNotificationService.UnsubscribeNotification(m_Changed_NotificationId);
				m_OFNotificationService.UnsubscribeNotification(
					m_CreatedDeleted_NotificationId);

				m_Changed_NotificationId = NotificationId.InvalidId;
				m_CreatedDeleted_NotificationId = NotificationId.InvalidId;

				m_OFNotificationService = null;

				m_DeclarationDataProviderForTags = null;
				m_Context = null;
			}
		}

		#endregion

		#region On-Change-Notifications

		public void OnTagConstantChanged(NotificationType notificationType,
			ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			// Ignores notifications that arrive after the last subscriber has left.
			if (m_Subscriptions.Count == 0)
			{
				return;
			}

			TagConstantChangedNotificationManager tagConstantChangedNotificationManager =
				TagConstantChangedNotificationManager.CreateInstance(m_Context);

			// The stored id is passed so the collector reads only the objects delivered for this
			// subscription.
			tagConstantChangedNotificationManager.CollectRelevantNotifications(modelChanges,
				m_Changed_NotificationId);

			foreach (KeyValuePair<ICoreObject, PEList<IIdentLocalNotificationManager>> kvp
				in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
			{
				if (tagConstantChangedNotificationManager.HasChangesForTarget(kvp.Key))
				{
					foreach (var subscriber in kvp.Value)
					{
						subscriber.HandleNotification(
							tagConstantChangedNotificationManager);
					}
				}
			}
		}

		#endregion

		#region Created/Deleted-Notifications

		public void OnTagConstantCreatedDeleted(NotificationType notificationType,
			ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (m_Subscriptions.Count == 0)
			{
				return;
			}

			TagConstantCreatedDeletedNotificationManager
				tagConstantCreatedDeletedNotificationManager =
				TagConstantCreatedDeletedNotificationManager.CreateInstance(m_Context);

			// A fresh collector per batch means nothing carries over from an earlier notification.
			tagConstantCreatedDeletedNotificationManager.CollectRelevantNotifications(
				modelChanges, m_CreatedDeleted_NotificationId);

			foreach (KeyValuePair<ICoreObject, PEList<IIdentLocalNotificationManager>> kvp
				in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
			{
				// If the batch contained any deletion, every subscribed target passes this check.
				if (tagConstantCreatedDeletedNotificationManager.HasChangesForTarget(kvp.Key))
				{
					foreach (var subscriber in kvp.Value)
					{
						subscriber.HandleNotification(
							tagConstantCreatedDeletedNotificationManager);
					}
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Contains subscribed subscribers for each target.
		/// </summary>
		private readonly PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>
			m_Subscriptions;

		/// <summary>
		/// Object Frame Notification Service.
		/// </summary>
		private INotificationService m_OFNotificationService;

		/// <summary>
		/// Created/Deleted NotificationId for tag constants.
		/// </summary>
		private NotificationId m_CreatedDeleted_NotificationId;

		/// Changed NotificationId for tag constants.
		private NotificationId m_Changed_NotificationId;

		/// <summary>
		/// Taken from the first subscriber's target and passed to each collector to resolve object
		/// ids.
		/// </summary>
		private ICoreContext m_Context;

		private Symbols.DOLInternal.SemanticModel.DataProvider
			.IEntityDeclarationDataProvider m_DeclarationDataProviderForTags;

		#endregion
	}
}
