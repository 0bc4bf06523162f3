/*
 * Base for converters that deliver their collected IecplObjectChanges to a plain delegate taking
 * IObjectChanges<IIECPLObject>; InitChangeBucket opens a fresh bucket, and Notify detaches it and
 * passes it on.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Abstract base class for internal (core) IecplObject converters. Adds functionality for internal NotificationHandler.
	internal abstract class IecplObjectBaseConverterInternal : IecplConverter
	{
		private readonly Action<IObjectChanges<IIECPLObject>> m_NotificationHandler;


		protected IecplObjectBaseConverterInternal(bool notifyCreation, bool notifyDeletion, ModelTypeDescriptor modelTypeDescriptor,
												   IDictionary<int, RelationDescriptor> relationDescriptors,
												   IDictionary<int, IList<string>> subscriptionProperties,
												   IecplObjectAttributeSetConverter attributeSetConverter,
												   Action<IObjectChanges<IIECPLObject>> notificationHandler)
			: base(notifyCreation, notifyDeletion, modelTypeDescriptor, relationDescriptors, subscriptionProperties, attributeSetConverter)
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
			// Detaching first means each bucket reaches the handler at most once; a Notify without
			// InitChangeBucket sees null and stops.
			ChangeBucket = null;

			// The external converter checks the accumulated change flags, but this one skips only
			// buckets that report IsEmpty.
			if (iecplObjectChanges != null && !iecplObjectChanges.IsEmpty)
				m_NotificationHandler(iecplObjectChanges);
		}
	}
}
