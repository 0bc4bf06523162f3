/*
 * Base for converters that pass their collected changes to an IecplObjectNotificationHandler,
 * together with the notification type and the accumulated change flags. InitChangeBucket opens a
 * fresh IecplObjectChanges bucket, the IecplConverter methods fill it, and Notify hands it off
 * once.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Abstract base class for external (not core) IecplObject converters. Adds functionality for external NotificationHandler.
	internal abstract class IecplObjectBaseConverterExternal : IecplConverter
	{
		private readonly IecplObjectNotificationHandler m_NotificationHandler;


		/// <summary>
		/// Passes null as the model type descriptor to the base, while the internal converter
		/// forwards one.
		/// </summary>
		protected IecplObjectBaseConverterExternal(bool notifyCreation, bool notifyDeletion,
												   IDictionary<int, RelationDescriptor> relationDescriptors,
												   IDictionary<int, IList<string>> subscriptionProperties,
												   IecplObjectAttributeSetConverter attributeSetConverter,
												   IecplObjectNotificationHandler notificationHandler)
											:  base(notifyCreation, notifyDeletion, null, relationDescriptors, subscriptionProperties, attributeSetConverter)
		{
			m_NotificationHandler = notificationHandler;
		}


		public override void InitChangeBucket(NotificationType notificationType)
		{
			ChangeBucket = new IecplObjectChanges(this, notificationType);
		}


		public override void Notify()
		{
			IecplObjectChanges iecplObjectChanges = ChangeBucket as IecplObjectChanges;
			// The bucket is detached before the handler runs, so a later Notify without a new
			// InitChangeBucket finds null and does nothing.
			ChangeBucket = null;

			// Buckets whose accumulated change flags are None are dropped without calling the
			// handler.
			if (iecplObjectChanges != null && iecplObjectChanges.CumulatedChanges != IecplObjectChangeTypes.None)
			{
				m_NotificationHandler.Invoke(iecplObjectChanges.NotificationType, iecplObjectChanges.CumulatedChanges, iecplObjectChanges);
			}
		}
	}
}
