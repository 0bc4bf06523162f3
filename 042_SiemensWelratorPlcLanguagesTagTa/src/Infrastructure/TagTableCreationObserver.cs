/*
 * Makes sure that tag tables get a fingerprint container when their target supports one. Subscribe
 * registers a handler for object model changes on the tag table data type, and Unsubscribe ends
 * that registration. The handler turns each changed object id into a core object through the given
 * resolver and keeps only tag table data objects. It asks the target check whether the object's
 * target supports containers, and calls TagTableFingerprintContainerPreparer only when discovery
 * finds no container yet.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.TagTableFingerprints.TagDomainModel;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Notification;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Infrastructure {
	internal class TagTableCreationObserver {
		private static readonly TypeId[] TypeIDsToSubscribeTo = new TypeId[1]
		{
			EAMTZTagTableData.TypeId
		};
		private readonly INotificationService m_NotificationService;
		private readonly IFingerprintContainerDiscoveryServiceFactory m_FingerprintContainerDiscoveryServiceFactory;
		private readonly Func<ObjectId, ICoreObject> m_ObjectIdToCoreObjectResolver;
		private readonly Func<ICoreObject, bool> m_TargetSupportsTagTableFingerprintContainers;
		/// <summary>
		/// Its IsSubscriptionActive is read even in the first Subscribe call, before anything has
		/// been stored here.
		/// </summary>
		private Fingerprints.Invalidation.NotificationSubscriptionData m_NotificationSubscription;
		public TagTableCreationObserver(INotificationService notificationService, Func<ObjectId, ICoreObject> objectIdToCoreObjectResolver, IFingerprintContainerDiscoveryServiceFactory fingerprintContainerDiscoveryServiceFactory, Func<ICoreObject, bool> targetSupportsTagTableFingerprintContainers) {
			if (notificationService == null) {
				throw new ArgumentNullException("notificationService", "The parameter must not be NULL!");
			}
			if (objectIdToCoreObjectResolver == null) {
				throw new ArgumentNullException("objectIdToCoreObjectResolver", "The parameter must not be NULL!");
			}
			if (fingerprintContainerDiscoveryServiceFactory == null) {
				throw new ArgumentNullException("fingerprintContainerDiscoveryServiceFactory", "The parameter must not be NULL!");
			}
			if (targetSupportsTagTableFingerprintContainers == null) {
				throw new ArgumentNullException("targetSupportsTagTableFingerprintContainers", "The parameter must not be NULL!");
			}
			m_ObjectIdToCoreObjectResolver = objectIdToCoreObjectResolver;
			m_NotificationService = notificationService;
			m_FingerprintContainerDiscoveryServiceFactory = fingerprintContainerDiscoveryServiceFactory;
			m_TargetSupportsTagTableFingerprintContainers = targetSupportsTagTableFingerprintContainers;
		}
		public void Subscribe() {
			// Ends any current subscription first, so a second Subscribe call does not leave two
			// handlers registered.
			Unsubscribe();
			NotificationId id = m_NotificationService.SubscribeNotification(NotificationType.ModelChange, ModelChangeTypes.Objects, TypeIDsToSubscribeTo, ModelChangedNotificationHandler);
			m_NotificationSubscription = new Fingerprints.Invalidation.NotificationSubscriptionData(m_NotificationService, id);
		}
		public void Unsubscribe() {
			if (m_NotificationSubscription.IsSubscriptionActive) {
				// Unsubscribe returns the new subscription state, which must replace the stored
				// one.
				m_NotificationSubscription = m_NotificationSubscription.Unsubscribe();
			}
		}
		private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
			// A notification that arrives after Unsubscribe is ignored.
			if (!m_NotificationSubscription.IsSubscriptionActive) {
				return;
			}
			ICoreObject currentTarget = null;
			bool targetSupportsFingerprintContainers = false;
			// One discovery service is fetched per notification and shared by all changed objects
			// in it.
			IFingerprintContainerDiscoveryService discoveryService = m_FingerprintContainerDiscoveryServiceFactory.GetInstance();
			foreach (var item in from x in modelChanges.GetChangedObjects(m_NotificationSubscription.NotificationID).Select((ObjectId x) => m_ObjectIdToCoreObjectResolver(x))
				where x.IsTypeOf(typeof(EAMTZTagTableData))
				select x) {
				// The support check is only kept across consecutive objects with the same target.
				// For example, targets A, A, B, A lead to three calls of the target check.
				if (currentTarget != item.GetTarget()) {
					currentTarget = item.GetTarget();
					targetSupportsFingerprintContainers = m_TargetSupportsTagTableFingerprintContainers(currentTarget);
				}
				if (!targetSupportsFingerprintContainers) {
					continue;
				}
				// A container is created only when none is found, so repeated notifications for
				// one tag table do not create more containers.
				if (discoveryService.DiscoverContainer(item).Container == null) {
					TagTableFingerprintContainerPreparer.CreateTagTableFingerprintContainer(item);
				}
			}
		}
	}
}
