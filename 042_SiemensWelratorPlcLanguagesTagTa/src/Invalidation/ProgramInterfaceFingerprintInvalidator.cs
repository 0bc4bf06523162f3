/*
 * Invalidates only the program-interface fingerprint of a tag table, driven by two notification
 * subscriptions. One subscription watches tag and constant-tag instances and reacts when a tag's
 * Name, DataType, LogicalAddress or DefaultValue attribute changes. The other watches tag tables
 * and reacts when their Content link changes. Both handlers resolve the affected tag table and
 * invalidate TagTableProgramInterface in the container returned by the injected delegate. Startup
 * creates both subscriptions, and Shutdown cancels both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.TagTable;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Invalidation
{
	internal class ProgramInterfaceFingerprintInvalidator : IFingerprintInvalidator
	{
		internal ProgramInterfaceFingerprintInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure, Func<ICoreObject, IFingerprintContainer> getOrCreateFingerprintContainerFunc)
		{
			if (invalidatorInfrastructure == null)
			{
				throw new ArgumentNullException("invalidatorInfrastructure", "The parameter must not be NULL!");
			}
			if (getOrCreateFingerprintContainerFunc == null)
			{
				throw new ArgumentNullException("getOrCreateFingerprintContainerFunc", "The parameter must not be NULL!");
			}
			this.m_InvalidatorInfrastructure = invalidatorInfrastructure;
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
			// Both existing subscriptions are dropped first, so repeated Startup calls do not
			// double the notifications.
			this.Unsubscribe();
			if (notificationService != null)
			{
				// For tags only Long changes are subscribed, and the handler then filters by
				// attribute name.
				var tagNotificationID = notificationService.SubscribeNotification(NotificationType.Instance, ModelChangeTypes.Long, ProgramInterfaceFingerprintInvalidator.TagTypeIDsToSubscribeTo, new ModelChangedNotificationHandler(this.ModelChangedTagNotificationHandler));
				this.m_TagNotificationSubscription = new NotificationSubscriptionData(notificationService, tagNotificationID);
				// For tag tables Well and Structure changes are subscribed, and the handler then
				// keeps only changes to the Content relation.
				var tagTableNotificationID = notificationService.SubscribeNotification(NotificationType.Instance, ModelChangeTypes.Well | ModelChangeTypes.Structure, ProgramInterfaceFingerprintInvalidator.TagTableTypeIDsToSubscribeTo, new ModelChangedNotificationHandler(this.ModelChangedTagTableNotificationHandler));
				this.m_TagTableNotificationSubscription = new NotificationSubscriptionData(notificationService, tagTableNotificationID);
			}
		}

		private void Unsubscribe()
		{
			if (this.m_TagNotificationSubscription.IsSubscriptionActive)
			{
				this.m_TagNotificationSubscription = this.m_TagNotificationSubscription.Unsubscribe();
			}
			if (this.m_TagTableNotificationSubscription.IsSubscriptionActive)
			{
				this.m_TagTableNotificationSubscription = this.m_TagTableNotificationSubscription.Unsubscribe();
			}
		}

		private void ModelChangedTagNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (!this.m_TagNotificationSubscription.IsSubscriptionActive)
			{
				return;
			}
			foreach (ObjectId objId in modelChanges.GetChangedObjects(this.m_TagNotificationSubscription.NotificationID))
			{
				IObjectChanges objChanges = modelChanges.GetObjectChanges(objId);
				// Objects with no change record, or one that reports no change, are skipped.
				if (objChanges != null && objChanges.IsChanged)
				{
					IEnumerable<IAttributeChange> changedAttributes = objChanges.GetChangedAttributes();
					if (changedAttributes != null)
					{
						foreach (IAttributeChange attributeChange in changedAttributes)
						{
							// Only these four attributes affect the program interface. The break
							// makes a tag invalidate at most once, so a tag whose Name and
							// DataType both changed triggers one invalidation.
							if (attributeChange.AttributeName == "Name" || attributeChange.AttributeName == "DataType" || attributeChange.AttributeName == "LogicalAddress" || attributeChange.AttributeName == "DefaultValue")
							{
								this.InvalidateTagTableProgramInterfaceFingerprint(objId);
								break;
							}
						}
					}
				}
			}
		}

		private void ModelChangedTagTableNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (!this.m_TagTableNotificationSubscription.IsSubscriptionActive)
			{
				return;
			}
			foreach (ObjectId objId in modelChanges.GetChangedObjects(this.m_TagTableNotificationSubscription.NotificationID))
			{
				IObjectChanges objChanges = modelChanges.GetObjectChanges(objId);
				// A table is invalidated only if at least one of its changed links belongs to the
				// TagTableData.Content relation.
				if (objChanges != null && objChanges.IsChanged && objChanges.GetChangedLinks().Any((ILinkChange lc) => lc.Relation.Id == TagTableData.Content))
				{
					// The changed object is already the tag table, so the ICoreObject overload is
					// called directly without going through the tag service.
					this.InvalidateTagTableProgramInterfaceFingerprint(this.m_InvalidatorInfrastructure.CoreObjectFromObjectID(objId));
				}
			}
		}

		private void InvalidateTagTableProgramInterfaceFingerprint(ObjectId tagObjId)
		{
			// This overload turns a tag id into its owning table through the tag's IBLTag service;
			// an id with no core object is ignored.
			ICoreObject coreObject = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID(tagObjId);
			if (coreObject == null)
			{
				return;
			}
			IBLTag service = coreObject.GetService<IBLTag>();
			this.InvalidateTagTableProgramInterfaceFingerprint(service.TagTable);
		}

		private void InvalidateTagTableProgramInterfaceFingerprint(ICoreObject tagTable)
		{
			// A null table ends the path here, which covers a tag that has no owning table.
			if (tagTable == null)
			{
				return;
			}
			IFingerprintContainer fingerprintContainerForTagTable = this.GetOrCreateFingerprintContainerForTagTable(tagTable);
			if (fingerprintContainerForTagTable != null)
			{
				fingerprintContainerForTagTable.InvalidateFingerprint(TagTableFingerprintIds.TagTableProgramInterface);
			}
		}

		private IFingerprintContainer GetOrCreateFingerprintContainerForTagTable(ICoreObject tagTableCoreObject)
		{
			// The type check keeps the delegate from being called for objects that are not tag
			// tables.
			if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
			{
				return null;
			}
			return this.m_GetOrCreateFingerprintContainerFunc(tagTableCoreObject);
		}

		private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;

		private readonly Func<ICoreObject, IFingerprintContainer> m_GetOrCreateFingerprintContainerFunc;

		private NotificationSubscriptionData m_TagNotificationSubscription;

		private NotificationSubscriptionData m_TagTableNotificationSubscription;

		private static readonly IEnumerable<TypeId> TagTypeIDsToSubscribeTo = new List<TypeId>
		{
			Siemens.Automation.DomainModel.EAMTZTagData.TypeId,
			Siemens.Automation.DomainModel.SimaticConstantTagData.TypeId
		};

		private static readonly IEnumerable<TypeId> TagTableTypeIDsToSubscribeTo = new List<TypeId>
		{
			Siemens.Automation.DomainModel.EAMTZTagTableData.TypeId
		};
	}
}
