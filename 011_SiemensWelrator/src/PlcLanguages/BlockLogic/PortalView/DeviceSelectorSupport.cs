/*
 * Extends the generic browser with two relations over project objects. "PlcProgrammingTargets"
 * gives the controller targets of a project, taken from its devices and, recursively, from its
 * device-group folders. "PlcProgrammingTargetParent" gives the grandparent of a device item. The
 * target list lives in one shared collection that GetChildren creates lazily. Two model-change
 * subscriptions on S7 controller targets, made in OnAttach, add and remove entries as targets are
 * created or deleted. OnPreDetach removes the subscriptions and disposes the collection, so a
 * later browse starts with a new, empty collection.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Fundaments;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.EnvironmentKind;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PortalView
{
	internal class DeviceSelectorSupport : AbstractDlc, IGenericBrowserBrowsingExtension
	{
		/// <summary>
		/// Subscription ids are kept so OnPreDetach can unsubscribe; they are reset to InvalidId
		/// afterwards.
		/// </summary>
		private NotificationId m_BulkWriteSubscriptionId;

		private NotificationId m_UpdateBLSubscriptionId;

		/// <summary>
		/// Shared tree-child collection returned for the programming-targets relation and kept
		/// current by both notification handlers; it is created in GetChildren and disposed on
		/// detach.
		/// </summary>
		private BrowsableCollection m_DeviceCollection;

		private ICorePersistence m_CorePersistence;

		protected override bool OnAttach()
		{
			base.OnAttach();
			// Attach returns false when the core persistence DLC cannot be loaded, and no
			// subscriptions are made then.
			m_CorePersistence = base.WorkingContext.TryLoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");
			if (m_CorePersistence == null)
			{
				return false;
			}
			INotificationService notificationService = (INotificationService)((IServiceProvider)(object)m_CorePersistence).GetService(typeof(INotificationService));
			// Both subscriptions watch structure changes on S7 controller targets: one fires at
			// the end of bulk writes, the other on update notifications.
			m_BulkWriteSubscriptionId = notificationService.SubscribeNotification(NotificationType.BulkNotificationEnd, ModelChangeTypes.Structure, S7ControllerTargetData.TypeId, BulkWriteNotificationHandler);
			m_UpdateBLSubscriptionId = notificationService.SubscribeNotification(NotificationType.UpdateNotify, ModelChangeTypes.Structure, S7ControllerTargetData.TypeId, UpdateBLNotificationHandler);
			return true;
		}

		protected override void OnPreDetach()
		{
			base.OnPreDetach();
			// Relies on OnAttach having set m_CorePersistence.
			INotificationService notificationService = (INotificationService)((IServiceProvider)(object)m_CorePersistence).GetService(typeof(INotificationService));
			notificationService.UnsubscribeNotification(m_BulkWriteSubscriptionId);
			m_BulkWriteSubscriptionId = NotificationId.InvalidId;
			notificationService.UnsubscribeNotification(m_UpdateBLSubscriptionId);
			m_UpdateBLSubscriptionId = NotificationId.InvalidId;
			if (m_DeviceCollection != null)
			{
				m_DeviceCollection.Dispose();
				m_DeviceCollection = null;
			}
		}

		IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
		{
			// The result wraps targetCollection and adds the children from GetChildren, using the
			// target collection's behavior.
			if (targetCollection == null)
			{
				throw new ArgumentNullException("targetCollection");
			}
			BrowsableCollection browsableCollection = new BrowsableCollection(targetCollection);
			browsableCollection.Add(((IGenericBrowserBrowsingExtension)this).GetChildren(parent, relationNames, filter, sorter, targetCollection.Behavior), true);
			return browsableCollection;
		}

		IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
		{
			// The collection is recreated when missing or disposed, so the first call after a
			// detach starts empty; it always uses tree-child behavior rather than
			// collectionBehavior, with the sorter and filter of the call that created it.
			if (m_DeviceCollection == null || m_DeviceCollection.IsDisposed)
			{
				m_DeviceCollection = new BrowsableCollection(new object[0], sorter, filter, BrowsableCollectionBehavior.TreeChildCollection);
			}
			ICoreObject coreObject = parent as ICoreObject;
			if (coreObject == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (relationNames == null)
			{
				throw new ArgumentNullException("relationNames");
			}
			// Exactly one relation name is accepted; an empty or longer array throws
			// NotSupportedException.
			if (relationNames.Rank != 1)
			{
				throw new NotSupportedException("block service extension does not support multiple relations");
			}
			if (relationNames.Length != 1)
			{
				throw new NotSupportedException("block service extension does not support multiple relations");
			}
			if (relationNames[0] == "PlcProgrammingTargets")
			{
				// Targets are collected only when the parent is a project; for any other parent
				// the shared collection is returned as it stands.
				if (!coreObject.GetObjectType().IsTypeOf(ProjectData.FullName))
				{
					return m_DeviceCollection;
				}
				IObjectTypeInfo deviceDataObjectTypeInfo = coreObject.Context.Meta.GetObjectType(DeviceData.FullName);
				IObjectTypeInfo controllerTargetDataObjectTypeInfo = coreObject.Context.Meta.GetObjectType(ControllerTargetData.FullName);
				IObjectTypeInfo folderDataObjectTypeInfo = coreObject.Context.Meta.GetObjectType(FolderData.FullName);
				// The project's controller targets are added to the shared collection, which is
				// returned at the end.
				CollectControllerTargets(coreObject, deviceDataObjectTypeInfo, controllerTargetDataObjectTypeInfo, folderDataObjectTypeInfo);
			}
			else if (relationNames[0] == "PlcProgrammingTargetParent")
			{
				// This relation builds a fresh collection on each call, with the caller's
				// behavior, sorter and filter.
				BrowsableCollection browsableCollection = new BrowsableCollection(new object[0], sorter, filter, collectionBehavior);
				if (!coreObject.GetObjectType().IsTypeOf(DeviceItemData.FullName))
				{
					return browsableCollection;
				}
				// A device item yields its grandparent: item, then its parent, then that parent's
				// parent; if either step yields null the collection stays empty.
				ICoreObject parent2 = coreObject.GetParent();
				parent2 = parent2?.GetParent();
				if (parent2 != null)
				{
					browsableCollection.Add((IBrowsable)parent2);
				}
				return browsableCollection;
			}
			// Any other relation name also yields the shared collection.
			return m_DeviceCollection;
		}

		bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery => false;

		private void BulkWriteNotificationHandler(NotificationType notificationtype, ModelChangeTypes modelchangetypes, IModelChanges modelchanges)
		{
			// Changes are ignored until GetChildren has created the collection, and after it has
			// been disposed.
			if (m_DeviceCollection == null || m_DeviceCollection.IsDisposed || notificationtype != NotificationType.BulkNotificationEnd)
			{
				return;
			}
			// Only created and deleted objects are handled; other changes are skipped.
			foreach (ObjectId changedObject in modelchanges.GetChangedObjects(m_BulkWriteSubscriptionId))
			{
				IObjectChanges objectChanges = modelchanges.GetObjectChanges(changedObject);
				if (objectChanges.IsCreated)
				{
					UpdateCollectionForCreatedTarget(changedObject);
				}
				else if (objectChanges.IsDeleted)
				{
					UpdateCollectionForDeletedTarget(changedObject);
				}
			}
		}

		/// <summary>
		/// Works like the bulk handler, but for update notifications and their own subscription id.
		/// </summary>
		private void UpdateBLNotificationHandler(NotificationType notificationtype, ModelChangeTypes modelchangetypes, IModelChanges modelchanges)
		{
			if (m_DeviceCollection == null || m_DeviceCollection.IsDisposed || notificationtype != NotificationType.UpdateNotify)
			{
				return;
			}
			foreach (ObjectId changedObject in modelchanges.GetChangedObjects(m_UpdateBLSubscriptionId))
			{
				IObjectChanges objectChanges = modelchanges.GetObjectChanges(changedObject);
				if (objectChanges.IsCreated)
				{
					UpdateCollectionForCreatedTarget(changedObject);
				}
				else if (objectChanges.IsDeleted)
				{
					UpdateCollectionForDeletedTarget(changedObject);
				}
			}
		}

		private void UpdateCollectionForCreatedTarget(ObjectId changedObject)
		{
			ICoreObject coreObject = m_CorePersistence.ProjectContext.LookupInstance(changedObject);
			// A created object is added only if it resolves, its environment type has every flag
			// of All set, it is not already present, and InternalUtilities.IsHsystemSecondaryPLC
			// returns false for it.
			if (coreObject != null && SPLCoreObjectEnvironment.GetCoreObjectEnvironmentType(coreObject).HasFlag(SPLCoreObjectEnvironmentType.All) && !m_DeviceCollection.Contains((IBrowsable)coreObject) && !InternalUtilities.IsHsystemSecondaryPLC(coreObject))
			{
				m_DeviceCollection.Add((IBrowsable)coreObject);
			}
		}

		private void UpdateCollectionForDeletedTarget(ObjectId changedObject)
		{
			// Deleted objects are looked up with ReturnDeletedObjects set, so they still resolve
			// and can be matched against the collection.
			ILoadParams loadParams = new LoadParams();
			loadParams.ReturnDeletedObjects = true;
			ILoadParams configuration = loadParams;
			ICoreObject coreObject = m_CorePersistence.ProjectContext.LookupInstance(changedObject, configuration);
			if (coreObject != null && m_DeviceCollection.Contains((IBrowsable)coreObject))
			{
				m_DeviceCollection.Remove((IBrowsable)coreObject);
			}
		}

		/// <summary>
		/// Adds the controller targets under each device directly below parentObject. It then
		/// recurses into child folders whose subtype is devicegroupfolder, ignoring case; other
		/// folders are skipped.
		/// </summary>
		private void CollectControllerTargets(ICoreObject parentObject, IObjectTypeInfo deviceDataObjectTypeInfo, IObjectTypeInfo controllerTargetDataObjectTypeInfo, IObjectTypeInfo folderDataObjectTypeInfo)
		{
			// Each linked-object collection is disposed by its using block once its loop ends.
			using (ICoreObjectCollection coreObjectCollection = parentObject.GetLinkedObjects(CoreObject.Children, deviceDataObjectTypeInfo, GetLinkedObjectsFlags.TransactedOnly | GetLinkedObjectsFlags.FromWorkingState | GetLinkedObjectsFlags.ConsiderImmutableConstructed))
			{
				foreach (ICoreObject item in coreObjectCollection)
				{
					using (ICoreObjectCollection coreObjectCollection2 = item.GetLinkedObjects(CoreObject.Children, controllerTargetDataObjectTypeInfo, GetLinkedObjectsFlags.TransactedOnly | GetLinkedObjectsFlags.FromWorkingState | GetLinkedObjectsFlags.ConsiderImmutableConstructed))
					{
						foreach (ICoreObject item2 in coreObjectCollection2)
						{
							// Null entries and items for which IsHsystemSecondaryPLC returns true
							// are skipped; the rest are added without a Contains check.
							if (item2 != null && !InternalUtilities.IsHsystemSecondaryPLC(item2))
							{
								m_DeviceCollection.Add((IBrowsable)item2);
							}
						}
					}
				}
			}
			using (ICoreObjectCollection coreObjectCollection3 = parentObject.GetLinkedObjects(CoreObject.Children, folderDataObjectTypeInfo, GetLinkedObjectsFlags.TransactedOnly | GetLinkedObjectsFlags.FromWorkingState | GetLinkedObjectsFlags.ConsiderImmutableConstructed))
			{
				foreach (ICoreObject item3 in coreObjectCollection3)
				{
					if (item3.GetCoreAttributes().Subtype.Equals("devicegroupfolder", StringComparison.InvariantCultureIgnoreCase))
					{
						CollectControllerTargets(item3, deviceDataObjectTypeInfo, controllerTargetDataObjectTypeInfo, folderDataObjectTypeInfo);
					}
				}
			}
		}
	}
}
