/*
 * Validates the notification service, the notification types to listen for and the model change
 * types, then holds them as one read-only set of creation settings.
 */
namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification
{
	using System;
	using System.Collections.Generic;

	using Siemens.Automation.ObjectFrame.Notification;

	public class FailsafeNotificationServiceCreation
	{
		public FailsafeNotificationServiceCreation(INotificationService notificationService, ICollection<NotificationType> notificationTypes, ModelChangeTypes modelChangeTypes)
		{
			if (notificationService == null)
			{
				throw new ArgumentNullException("notificationService");
			}
			if (notificationTypes == null)
			{
				throw new ArgumentNullException("notificationTypes");
			}
			// An empty type collection is rejected with InvalidOperationException, not an argument
			// exception; modelChangeTypes is never checked.
			if (notificationTypes.Count == 0)
			{
				throw new InvalidOperationException("notificationTypes");
			}

			NotificationService = notificationService;
			NotificationTypes = notificationTypes;
			ModelChangeTypes = modelChangeTypes;
		}

		public INotificationService NotificationService { get; }

		public ICollection<NotificationType> NotificationTypes { get; }
		
		public ModelChangeTypes ModelChangeTypes { get; }
	}
}
