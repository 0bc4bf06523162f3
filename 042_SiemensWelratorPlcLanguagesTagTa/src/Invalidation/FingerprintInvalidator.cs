/*
 * Invalidates tag-table fingerprints whenever a tag-table object is created, deleted or changed in
 * the model. Startup subscribes to the notification service of the shared infrastructure, and
 * Shutdown cancels that subscription. For each changed object, the handler resolves the tag
 * table's fingerprint container through the injected delegate and invalidates a fixed set of
 * fingerprint ids in it. The most recently used object, container and core-context triple is
 * cached, so consecutive notifications for the same table skip the container lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.TagTable;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Invalidation
{
	internal class FingerprintInvalidator : IFingerprintInvalidator
	{
		internal FingerprintInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure, IFingerprintContainerDiscoveryServiceFactory fingerprintContainerDiscoveryServiceFactory, Func<ICoreObject, IFingerprintContainer> getOrCreateFingerprintContainerFunc)
		{
			if (invalidatorInfrastructure == null)
			{
				throw new ArgumentNullException("invalidatorInfrastructure", "The parameter must not be NULL!");
			}
			if (fingerprintContainerDiscoveryServiceFactory == null)
			{
				throw new ArgumentNullException("fingerprintContainerDiscoveryServiceFactory", "The parameter must not be NULL!");
			}
			if (getOrCreateFingerprintContainerFunc == null)
			{
				throw new ArgumentNullException("getOrCreateFingerprintContainerFunc", "The parameter must not be NULL!");
			}
			this.m_InvalidatorInfrastructure = invalidatorInfrastructure;
			this.m_FingerprintContainerDiscoveryServiceFactory = fingerprintContainerDiscoveryServiceFactory;
			this.m_GetOrCreateFingerprintContainerFunc = getOrCreateFingerprintContainerFunc;
		}

		void IFingerprintInvalidator.Startup()
		{
			this.Subscribe(this.m_InvalidatorInfrastructure.NotificationService);
		}

		void IFingerprintInvalidator.Shutdown()
		{
			this.Unsubscribe();
		}

		private void Subscribe(INotificationService notificationService)
		{
			// Any earlier subscription is dropped first, so calling Startup twice leaves only one
			// live subscription and the handler runs once per notification.
			this.Unsubscribe();
			// With no notification service nothing is subscribed, the subscription stays inactive
			// and the handler returns early.
			if (notificationService != null)
			{
				// The subscription is limited to instances of the types in TypeIDsToSubscribeTo,
				// which holds only the tag-table type, for every change kind listed here.
				var notificationID = notificationService.SubscribeNotification(NotificationType.Instance, ModelChangeTypes.Creation | ModelChangeTypes.Long | ModelChangeTypes.Well | ModelChangeTypes.Structure | ModelChangeTypes.Deletion, FingerprintInvalidator.TypeIDsToSubscribeTo, new ModelChangedNotificationHandler(this.ModelChangedNotificationHandler));
				this.m_NotificationSubscription = new NotificationSubscriptionData(notificationService, notificationID);
			}
		}

		private void Unsubscribe()
		{
			if (this.m_NotificationSubscription.IsSubscriptionActive)
			{
				this.m_NotificationSubscription = this.m_NotificationSubscription.Unsubscribe();
			}
		}

		private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			// Notifications that arrive after Shutdown are ignored.
			if (!this.m_NotificationSubscription.IsSubscriptionActive)
			{
				return;
			}
			foreach (ObjectId objId in modelChanges.GetChangedObjects(this.m_NotificationSubscription.NotificationID))
			{
				IFingerprintContainer fingerprintContainer = null;
				ICoreObject coreObject = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID(objId);
				// The cache is used only when both the object id and the current core-context id
				// match the cached pair.
				if (this.m_LastInvalidatedTagTable != null && this.m_LastInvalidatedTagTable.IsMatching(objId, this.m_InvalidatorInfrastructure.CoreContext.Id))
				{
					fingerprintContainer = this.m_LastInvalidatedTagTable.FingerprintContainer;
				}
				// On a cache miss the container is looked up and the cache is replaced, or set to
				// null when no container exists. For changed objects A, A, B, the lookup runs for
				// A, the second A is served from the cache, and B runs the lookup again and
				// replaces the cache.
				if (fingerprintContainer == null)
				{
					fingerprintContainer = this.GetOrCreateFingerprintContainerForTagTable(coreObject);
					this.m_LastInvalidatedTagTable = ((fingerprintContainer != null) ? new FingerprintInvalidator.TagTableFingerprintContainerCache(fingerprintContainer, objId, this.m_InvalidatorInfrastructure.CoreContext.Id) : null);
				}
				if (fingerprintContainer != null)
				{
					// Every id in s_FingerprintsToInvalidate is invalidated together in one call.
					fingerprintContainer.InvalidateFingerprints(FingerprintInvalidator.s_FingerprintsToInvalidate);
				}
			}
		}

		private IFingerprintContainer GetOrCreateFingerprintContainerForTagTable(ICoreObject tagTableCoreObject)
		{
			// Objects that are not tag tables get no container, so the handler skips them and the
			// cache is cleared.
			if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
			{
				return null;
			}
			return this.m_GetOrCreateFingerprintContainerFunc(tagTableCoreObject);
		}

		private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;

		private readonly IFingerprintContainerDiscoveryServiceFactory m_FingerprintContainerDiscoveryServiceFactory;

		private readonly Func<ICoreObject, IFingerprintContainer> m_GetOrCreateFingerprintContainerFunc;

		/// <summary>
		/// Holds the notification service and subscription id; IsSubscriptionActive controls both
		/// unsubscribing and whether notifications are handled.
		/// </summary>
		private NotificationSubscriptionData m_NotificationSubscription;

		/// <summary>
		/// Single-entry cache of the last resolved container; null when the last lookup found none.
		/// </summary>
		private FingerprintInvalidator.TagTableFingerprintContainerCache m_LastInvalidatedTagTable;

		private static readonly IEnumerable<TypeId> TypeIDsToSubscribeTo = new List<TypeId>
		{
			Siemens.Automation.DomainModel.EAMTZTagTableData.TypeId
		};

		/// <summary>
		/// Materialised once when the type is initialised, so each invalidation reuses the same
		/// array.
		/// </summary>
		private static readonly FingerprintId[] s_FingerprintsToInvalidate = TagTableFingerprintIds.TagTableFingerprintsToInvalidate.ToArray<FingerprintId>();

		/// <summary>
		/// Pairs a container with the object id and core-context id it was resolved for, so a match
		/// means the lookup would return the same container.
		/// </summary>
		private class TagTableFingerprintContainerCache
		{
			public TagTableFingerprintContainerCache(IFingerprintContainer fingerprintContainer, ObjectId objectID, Guid coreContextID)
			{
				this.m_FingerprintContainer = fingerprintContainer;
				this.m_ObjectID = objectID;
				this.m_CoreContextID = coreContextID;
			}

			/// <summary>
			/// Equal object ids from a different core context do not match.
			/// </summary>
			internal bool IsMatching(ObjectId changedObjectID, Guid coreContextID)
			{
				return !(this.m_CoreContextID != coreContextID) && this.m_ObjectID == changedObjectID;
			}

			internal IFingerprintContainer FingerprintContainer
			{
				get
				{
					return this.m_FingerprintContainer;
				}
			}

			private readonly ObjectId m_ObjectID;

			private readonly Guid m_CoreContextID;

			private readonly IFingerprintContainer m_FingerprintContainer;
		}
	}
}
