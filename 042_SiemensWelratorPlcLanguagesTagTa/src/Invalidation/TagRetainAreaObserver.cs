/*
 * Starts watching controller target data at Startup and stops at Shutdown. The watched type is
 * looked up by name in the constructor, and the subscription covers attribute and linked object
 * changes. For each changed object, the handler checks whether any changed attribute is the
 * watched retain memory attribute of the controller target attribute set. If one is, the object's
 * tag tables are found through TagTableForSoftwareTargetBootstrap, and each container's tag area
 * configuration fingerprint is invalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.TagTableFingerprints.TagDomainModel;
using Siemens.Welrator.PlcLanguages.TagTable;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Invalidation {
	/// <summary>
	/// Invalidates the tag area configuration fingerprints of all tag tables of a controller target
	/// when the "retain area" configuration of the
	/// <see cref="T:Siemens.Automation.DomainModel.IControllerTarget"/>
	/// changes.
	/// </summary>
	internal class TagRetainAreaObserver : IFingerprintInvalidator {
		/// <summary>
		/// Type names are turned into TypeIds in the constructor, in the same order as listed here.
		/// </summary>
		private static readonly string[] NameOfTypesToSubscribeTo = new string[1]
		{
			"Siemens.Simatic.HwConfiguration.Model.S7ControllerTargetData"
		};
		private static readonly FingerprintId[] s_FingerprintsToInvalidate = new FingerprintId[1]
		{
			TagTable.TagTableFingerprintIds.TagAreaConfigurationFingerprintId
		};
		private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;
		private readonly IFingerprintContainerDiscoveryServiceFactory m_FingerprintContainerDiscoveryServiceFactory;
		private Fingerprints.Invalidation.NotificationSubscriptionData m_NotificationSubscription;
		private readonly TypeId[] m_TypeIDsToSubscribeTo;
		private readonly Fingerprints.Invalidation.ObservedAttributeSetInfo m_ObservedAttributeInfo;
		/// <summary>
		/// invalidatorInfrastructure must not be null, because its MetaInfo is used right away and
		/// there is no check.
		/// </summary>
		public TagRetainAreaObserver(Fingerprints.Invalidation.FingerprintInvalidatorInfrastructure invalidatorInfrastructure, IFingerprintContainerDiscoveryServiceFactory fingerprintContainerDiscoveryServiceFactory) {
			m_InvalidatorInfrastructure = invalidatorInfrastructure;
			m_FingerprintContainerDiscoveryServiceFactory = fingerprintContainerDiscoveryServiceFactory;
			m_TypeIDsToSubscribeTo = new TypeId[NameOfTypesToSubscribeTo.Length];
			for (int i = 0; i < NameOfTypesToSubscribeTo.Length; i++) {
				Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType = m_InvalidatorInfrastructure.MetaInfo.GetObjectType(NameOfTypesToSubscribeTo[i]);
				m_TypeIDsToSubscribeTo[i] = objectType.Id;
			}
			// Only RetainMemorySizePerRange of the IControllerTarget attribute set is watched.
			// IsChangeForFingerprintInvalidation compares changes against this set.
			m_ObservedAttributeInfo = new Fingerprints.Invalidation.ObservedAttributeSetInfo(m_InvalidatorInfrastructure.MetaInfo.GetAttributeSet(typeof(IControllerTarget).FullName), new string[1] { "RetainMemorySizePerRange" });
		}
		void IFingerprintInvalidator.Startup() {
			// If the infrastructure has no notification service, Subscribe only clears any old
			// subscription and no new one is made.
			Subscribe(m_InvalidatorInfrastructure.NotificationService);
		}
		void IFingerprintInvalidator.Shutdown() {
			Unsubscribe();
		}
		private void Subscribe(INotificationService notificationService) {
			Unsubscribe();
			if (notificationService != null) {
				// Linked object changes are subscribed as well, but the handler only acts on
				// changed attributes.
				NotificationId id = notificationService.SubscribeNotification(NotificationType.ModelChange, ModelChangeTypes.Attributes | ModelChangeTypes.LinkedObjects, m_TypeIDsToSubscribeTo, ModelChangedNotificationHandler);
				m_NotificationSubscription = new Fingerprints.Invalidation.NotificationSubscriptionData(notificationService, id);
			}
		}
		private void Unsubscribe() {
			if (m_NotificationSubscription.IsSubscriptionActive) {
				m_NotificationSubscription = m_NotificationSubscription.Unsubscribe();
			}
		}
		private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
			if (!m_NotificationSubscription.IsSubscriptionActive) {
				return;
			}
			ObjectId[] changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscription.NotificationID);
			foreach (ObjectId objId in changedObjects) {
				IObjectChanges objectChanges = modelChanges.GetObjectChanges(objId);
				// Any stops at the first matching attribute, so each object invalidates the tag
				// tables at most once per notification.
				if (objectChanges.IsAttributesChanged && objectChanges.GetChangedAttributes().Where(IsChangeForFingerprintInvalidation).Any()) {
					InvalidateFingerprintsOfAllTagTables(m_InvalidatorInfrastructure.CoreObjectFromObjectID(objId));
				}
			}
		}
		private void InvalidateFingerprintsOfAllTagTables(ICoreObject coreObject) {
			IEnumerable<ITagTable> tagTables = TagTableForSoftwareTargetBootstrap.TagTablesForSoftwareTarget(coreObject);
			foreach (ITagTable tagTable in tagTables) {
				// Tag tables with no fingerprint container are skipped.
				tagTable.FingerprintContainer?.InvalidateFingerprints(s_FingerprintsToInvalidate);
			}
		}
		private bool IsChangeForFingerprintInvalidation(IAttributeChange change) {
			var attributeSetID = m_ObservedAttributeInfo.AttributeSetID;
			// Both the attribute set and the attribute index must match. For example, a change to
			// another attribute in the same set returns false.
			if (change.AttributeSetInfo.Id == attributeSetID) {
				int[] attributeIDs = m_ObservedAttributeInfo.AttributeIDs;
				return attributeIDs.Contains(change.AttributeInfo.Index);
			}
			return false;
		}
	}
}
