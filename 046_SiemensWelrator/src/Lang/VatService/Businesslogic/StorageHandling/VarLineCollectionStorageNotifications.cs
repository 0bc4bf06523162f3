/*
 * Relays membership changes of a container object's aggregated var items as collection-changed
 * events on two channels, write and update-BL. Adding the first handler to either public event
 * signs in a model notification on the container and hooks the IVarItemXml notifications of each
 * currently linked child for that channel; removing the last handler undoes both. When the
 * container's aggregated links change, OnCollectionChanged splits the changes into added and
 * deleted children and rehooks child notifications. It then reads each child's var lines, hands
 * them to the supplied update action and raises the matching event. Changes reported by a child
 * itself are forwarded directly, and write changes also copy the child's modified time to the
 * container and its parent.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
	/// <summary>
	/// Holds no var lines of its own; line storage changes only through the update action given to
	/// the constructor.
	/// </summary>
	internal class VarLineCollectionStorageNotifications : IVarLineCollectionStorageNotifications
	{
		/// <summary>
		/// The function maps a child ICoreObject to its IVarItemXml and is called for every child
		/// touched. The action receives added lines keyed by index and deleted lines, and runs
		/// before either event is raised.
		/// </summary>
		public VarLineCollectionStorageNotifications(ICoreObject varItemContainerData, Func<ICoreObject, IVarItemXml> getVarItemXmlFunc, Action<SortedList<int, IVarLineStorage>, IList<IVarLineStorage>> updateCollectionAction)
		{
			this.m_VarItemContainerData = varItemContainerData;
			this.m_GetVarItemXmlFunc = getVarItemXmlFunc;
			this.m_UpdateCollectionAction = updateCollectionAction;
		}

		/// <summary>
		/// Backing delegate; null means no write subscriber, which the accessors use to decide when
		/// to sign in or out.
		/// </summary>
		private event CollectionChanged m_CollectionChangedWrite;

		private event CollectionChanged m_CollectionChangedUpdateBL;

		/// <summary>
		/// Uses the same sign-in, child-hook and sign-out steps as CollectionChangedUpdateBL, but
		/// with the write notification type, its own id and its own list of known children.
		/// </summary>
		public event CollectionChanged CollectionChangedWrite
		{
			add
			{
				// Only the first handler triggers sign-in and child hooking; later handlers just
				// join the delegate.
				if (this.m_CollectionChangedWrite == null)
				{
					this.m_WriteNotificationId = NotificationSupport.SignInNotificationsFor(this.m_VarItemContainerData, NotificationType.WriteNotification, ModelChangeTypes.MembershipChanges, new ModelChangedNotificationHandler(this.OnCollectionChanged));
					this.SubscribeNotificationsForVarItemDataChildren(NotificationType.WriteNotification);
				}
				this.m_CollectionChangedWrite += value;
			}
			remove
			{
				this.m_CollectionChangedWrite -= value;
				// Acts only after the last handler is gone and a sign-in exists. Resetting the id
				// to InvalidId also stops UpdateNotifications from hooking newly added children
				// for this channel.
				if (this.m_CollectionChangedWrite == null && !NotificationId.InvalidId.Equals(this.m_WriteNotificationId))
				{
					NotificationSupport.SignOutNotificationsFor(this.m_VarItemContainerData, this.m_WriteNotificationId);
					this.m_WriteNotificationId = NotificationId.InvalidId;
					this.UnSubscribeNotificationsForVarItemDataChildren(NotificationType.WriteNotification);
				}
			}
		}

		public event CollectionChanged CollectionChangedUpdateBL
		{
			add
			{
				if (this.m_CollectionChangedUpdateBL == null)
				{
					this.m_UpdateBLNotificationId = NotificationSupport.SignInNotificationsFor(this.m_VarItemContainerData, NotificationType.UpdateBLNotification, ModelChangeTypes.MembershipChanges, new ModelChangedNotificationHandler(this.OnCollectionChanged));
					this.SubscribeNotificationsForVarItemDataChildren(NotificationType.UpdateBLNotification);
				}
				this.m_CollectionChangedUpdateBL += value;
			}
			remove
			{
				this.m_CollectionChangedUpdateBL -= value;
				if (this.m_CollectionChangedUpdateBL == null && !NotificationId.InvalidId.Equals(this.m_UpdateBLNotificationId))
				{
					NotificationSupport.SignOutNotificationsFor(this.m_VarItemContainerData, this.m_UpdateBLNotificationId);
					this.m_UpdateBLNotificationId = NotificationId.InvalidId;
					this.UnSubscribeNotificationsForVarItemDataChildren(NotificationType.UpdateBLNotification);
				}
			}
		}

		/// <summary>
		/// Shared by both sign-ins; notificationType decides which event is raised.
		/// </summary>
		private void OnCollectionChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			// Changes are ignored while the container is being deleted or already deleted.
			if (this.m_VarItemContainerData == null || this.m_VarItemContainerData.IsDeleting || this.m_VarItemContainerData.IsDeleted)
			{
				return;
			}
			IObjectChanges objectChanges = modelChanges.GetObjectChanges(this.m_VarItemContainerData.Id);
			if(objectChanges == null)
            {
				return;
            }
			if (!objectChanges.IsLinksChanged)
			{
				return;
			}
			// Copied into a list so the count can be checked and the changes enumerated again.
			List<ILinkChange> changedLinks = new List<ILinkChange>(objectChanges.GetChangedLinks());
			if (changedLinks.Count == 0)
			{
				return;
			}
			IList<ICoreObject> deletedVarItemDataList;
			SortedList<int, ICoreObject> addedVarItemDataList;
			this.CollectChangedVarItemData(changedLinks, out addedVarItemDataList, out deletedVarItemDataList);
			// With the current storage version equal to V14_0, any added or deleted aggregated
			// child throws; with no such change, the next check ends the handler before any update
			// or event.
			if (StorageVersion.Current.Equals(StorageVersion.V14_0) && (!deletedVarItemDataList.IsNullOrEmpty<ICoreObject>() || !addedVarItemDataList.IsNullOrEmpty<KeyValuePair<int, ICoreObject>>()))
			{
				throw new VatServiceInvalidOperationException("IxsaLor V14 does not allow adding more than one VarItemData in a watch or force table.");
			}
			if (StorageVersion.Current.Equals(StorageVersion.V14_0))
			{
				return;
			}
			// Child hooks are adjusted first, so removed children stop forwarding and new ones
			// start before their lines are read.
			this.UpdateNotifications(addedVarItemDataList, deletedVarItemDataList);
			SortedList<int, IVarLineStorage> addedItems = this.GetAddedItems(addedVarItemDataList);
			IList<IVarLineStorage> deletedItems = this.GetDeletedItems(deletedVarItemDataList);
			this.m_UpdateCollectionAction(addedItems, deletedItems);
			// Added lines are passed in key order, because SortedList values are ordered by key.
			List<IVarLineStorage> addedItemList = (addedItems != null) ? new List<IVarLineStorage>(addedItems.Values) : null;
			// An update-BL change with no update-BL subscriber raises nothing; the write event is
			// raised only for the write type.
			if (notificationType == NotificationType.UpdateBLNotification)
			{
				if (this.m_CollectionChangedUpdateBL != null)
				{
					this.m_CollectionChangedUpdateBL(this, addedItemList, deletedItems);
					return;
				}
			}
			else if (notificationType == NotificationType.WriteNotification && this.m_CollectionChangedWrite != null)
			{
				this.m_CollectionChangedWrite(this, addedItemList, deletedItems);
			}
		}

		/// <summary>
		/// Only changes on the AggregatedVarItems relation are collected; changes on other
		/// relations are ignored. Added children are keyed by their position in the container's
		/// current linked collection and ordered with IndexComparer, while deleted children go to a
		/// plain list.
		/// </summary>
		private void CollectChangedVarItemData(List<ILinkChange> changedLinks, out SortedList<int, ICoreObject> addedVarItemDataList, out IList<ICoreObject> deletedVarItemDataList)
		{
			addedVarItemDataList = new SortedList<int, ICoreObject>(new IndexComparer());
			deletedVarItemDataList = new List<ICoreObject>();
			using (ICoreObjectCollection linkedObjects = this.m_VarItemContainerData.GetLinkedObjects(VarItemContainerData.AggregatedVarItems))
			{
				foreach (ILinkChange linkChange in changedLinks)
				{
					IRelationInfo relation = linkChange.Relation;
					if (relation.Id == VarItemContainerData.AggregatedVarItems)
					{
						// For a deleted child this index is computed but not used.
						int key = linkedObjects.IndexOf(linkChange.LinkDestination);
						if (linkChange.IsAdded)
						{
							addedVarItemDataList.Add(key, linkChange.LinkDestination);
						}
						else
						{
							deletedVarItemDataList.Add(linkChange.LinkDestination);
						}
					}
				}
			}
		}

		/// <summary>
		/// Flattens the lines of all deleted children in list order. Null or empty input, and
		/// children with no lines, add nothing, so the result is never null.
		/// </summary>
		private IList<IVarLineStorage> GetDeletedItems(IList<ICoreObject> deletedVarItemDataList)
		{
			IList<IVarLineStorage> deletedLines = new List<IVarLineStorage>();
			if (deletedVarItemDataList == null || deletedVarItemDataList.Count == 0)
			{
				return deletedLines;
			}
			foreach (ICoreObject varData in deletedVarItemDataList)
			{
				IVarItemXml varItemXml = this.m_GetVarItemXmlFunc(varData);
				IList<IVarLineStorage> collection = varItemXml.ReadXmlItems();
				if (collection != null && collection.Count > 0)
				{
					Siemens.Welrator.PlcLanguages.Utilities.Collections.AddRange<IVarLineStorage>(deletedLines, collection);
				}
			}
			return deletedLines;
		}

		/// <summary>
		/// Keys are the child's BaseIndex plus the line offset: a child with BaseIndex 10 and three
		/// lines gives keys 10, 11 and 12. The position keys of the input are not used. Ranges must
		/// not overlap across children, since SortedList.Add throws on a duplicate key.
		/// </summary>
		private SortedList<int, IVarLineStorage> GetAddedItems(SortedList<int, ICoreObject> addedVarItemDataList)
		{
			SortedList<int, IVarLineStorage> sortedList = new SortedList<int, IVarLineStorage>();
			if (addedVarItemDataList == null || addedVarItemDataList.Count == 0)
			{
				return sortedList;
			}
			foreach (KeyValuePair<int, ICoreObject> keyValuePair in addedVarItemDataList)
			{
				IVarItemXml varItemXml = this.m_GetVarItemXmlFunc(keyValuePair.Value);
				IList<IVarLineStorage> itemLines = varItemXml.ReadXmlItems();
				if (itemLines != null && itemLines.Count > 0)
				{
					for (int i = 0; i < itemLines.Count; i++)
					{
						sortedList.Add(varItemXml.BaseIndex + i, itemLines[i]);
					}
				}
			}
			return sortedList;
		}

		/// <summary>
		/// Copies the collection into a list presized to its Count, so callers work with a plain
		/// list rather than the linked-object collection.
		/// </summary>
		private IEnumerable<ICoreObject> GetVarItemDataListFrom(ICoreObjectCollection varItemCollection)
		{
			IList<ICoreObject> varItemDataList = new List<ICoreObject>(varItemCollection.Count);
			foreach (ICoreObject item in varItemCollection)
			{
				varItemDataList.Add(item);
			}
			return varItemDataList;
		}

		/// <summary>
		/// Hooks every child currently linked to the container, for one channel.
		/// </summary>
		private void SubscribeNotificationsForVarItemDataChildren(NotificationType notificationsType)
		{
			using (ICoreObjectCollection linkedObjects = this.m_VarItemContainerData.GetLinkedObjects(VarItemContainerData.AggregatedVarItems))
			{
				IEnumerable<ICoreObject> varItemDataList = this.GetVarItemDataListFrom(linkedObjects);
				this.SubscribeVarItemDataNotifications(notificationsType, varItemDataList);
			}
		}

		private void UnSubscribeNotificationsForVarItemDataChildren(NotificationType notificationsType)
		{
			using (ICoreObjectCollection linkedObjects = this.m_VarItemContainerData.GetLinkedObjects(VarItemContainerData.AggregatedVarItems))
			{
				IEnumerable<ICoreObject> varItemDataList = this.GetVarItemDataListFrom(linkedObjects);
				this.UnSubscribeVarItemDataNotifications(notificationsType, varItemDataList);
			}
		}

		/// <summary>
		/// The per-channel known list keeps a child from being hooked twice on the same channel. It
		/// relies on Contains equality of the IVarItemXml objects the function returns.
		/// </summary>
		private void SubscribeVarItemDataNotifications(NotificationType notificationType, IEnumerable<ICoreObject> varItemDataList)
		{
			if (varItemDataList == null)
			{
				throw new ArgumentNullException("varItemDataList");
			}
			IList<IVarItemXml> knownVarItemXmlObjectsFor = this.GetKnownVarItemXmlObjectsFor(notificationType);
			if (knownVarItemXmlObjectsFor == null)
			{
				// Only the write and update-BL types have known lists; any other type lands here.
				throw new VatServiceException("VarLineCollectionStorageNotifications - NotificationType " + notificationType.ToString() + " is not supported.");
			}
			foreach (ICoreObject varData in varItemDataList)
			{
				IVarItemXml varItemXml = this.m_GetVarItemXmlFunc(varData);
				if (!knownVarItemXmlObjectsFor.Contains(varItemXml))
				{
					if (notificationType == NotificationType.UpdateBLNotification)
					{
						varItemXml.Notifications.CollectionChangedUpdateBL += this.OnVarItemXmlCollectionChangedUpdateBL;
					}
					if (notificationType == NotificationType.WriteNotification)
					{
						varItemXml.Notifications.CollectionChangedWrite += this.OnVarItemXmlCollectionChangedWrite;
					}
					knownVarItemXmlObjectsFor.Add(varItemXml);
				}
			}
		}

		/// <summary>
		/// Unhooks only children that are in the known list for the channel.
		/// </summary>
		private void UnSubscribeVarItemDataNotifications(NotificationType notificationType, IEnumerable<ICoreObject> varItemDataList)
		{
			if (varItemDataList == null)
			{
				throw new ArgumentNullException("varItemDataList");
			}
			IList<IVarItemXml> knownVarItemXmlObjectsFor = this.GetKnownVarItemXmlObjectsFor(notificationType);
			if (knownVarItemXmlObjectsFor == null)
			{
				throw new VatServiceException("VarLineCollectionStorageNotifications - NotificationType " + notificationType.ToString() + " is not supported.");
			}
			foreach (ICoreObject varData in varItemDataList)
			{
				IVarItemXml varItemXml = this.m_GetVarItemXmlFunc(varData);
				if (knownVarItemXmlObjectsFor.Contains(varItemXml))
				{
					if (notificationType == NotificationType.UpdateBLNotification)
					{
						varItemXml.Notifications.CollectionChangedUpdateBL -= this.OnVarItemXmlCollectionChangedUpdateBL;
					}
					if (notificationType == NotificationType.WriteNotification)
					{
						varItemXml.Notifications.CollectionChangedWrite -= this.OnVarItemXmlCollectionChangedWrite;
					}
				}
				// Runs for every child, known or not; removing an absent child leaves the list
				// unchanged.
				knownVarItemXmlObjectsFor.Remove(varItemXml);
			}
		}

		/// <summary>
		/// Deleted children are unhooked from both channels whether or not either event has
		/// subscribers; children that were never hooked are passed over.
		/// </summary>
		private void UpdateNotifications(SortedList<int, ICoreObject> addedVarItemDataList, IList<ICoreObject> deletedVarItemDataList)
		{
			if (deletedVarItemDataList != null && deletedVarItemDataList.Count > 0)
			{
				this.UnSubscribeVarItemDataNotifications(NotificationType.WriteNotification, deletedVarItemDataList);
				this.UnSubscribeVarItemDataNotifications(NotificationType.UpdateBLNotification, deletedVarItemDataList);
			}
			if (addedVarItemDataList != null && addedVarItemDataList.Count > 0)
			{
				IList<ICoreObject> values = addedVarItemDataList.Values;
				// Added items are hooked only for the types that have a listener registered.
				if (!NotificationId.InvalidId.Equals(this.m_WriteNotificationId))
				{
					this.SubscribeVarItemDataNotifications(NotificationType.WriteNotification, values);
				}
				if (!NotificationId.InvalidId.Equals(this.m_UpdateBLNotificationId))
				{
					this.SubscribeVarItemDataNotifications(NotificationType.UpdateBLNotification, values);
				}
			}
		}

		/// <summary>
		/// Creates each channel's list on first use. Returns null for any other type, which both
		/// callers turn into a VatServiceException.
		/// </summary>
		private IList<IVarItemXml> GetKnownVarItemXmlObjectsFor(NotificationType notificationType)
		{
			if (notificationType == NotificationType.WriteNotification)
			{
				if (this.m_VarItemDataWriteNotifications == null)
				{
					this.m_VarItemDataWriteNotifications = new List<IVarItemXml>();
				}
				return this.m_VarItemDataWriteNotifications;
			}
			if (notificationType == NotificationType.UpdateBLNotification)
			{
				if (this.m_VarItemDataUpdateBLNotifications == null)
				{
					this.m_VarItemDataUpdateBLNotifications = new List<IVarItemXml>();
				}
				return this.m_VarItemDataUpdateBLNotifications;
			}
			return null;
		}

		/// <summary>
		/// Forwards a child's write change with the added lines copied into a new list. The
		/// modified time is stamped even when nobody subscribes. The sender must be an
		/// IVarItemXmlNotifications, or the cast throws.
		/// </summary>
		private void OnVarItemXmlCollectionChangedWrite(object sender, IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
		{
			if (this.m_CollectionChangedWrite != null)
			{
				this.m_CollectionChangedWrite(this, new List<IVarLineStorage>(addedItems), deletedItems);
			}
			IVarItemXmlNotifications varItemXmlNotifications = (IVarItemXmlNotifications)sender;
			this.UpdateVarTableTimeStamps(varItemXmlNotifications.VarItemXml.ModifiedTime);
		}

		/// <summary>
		/// Unlike the write path, this forwards the change without touching any timestamp.
		/// </summary>
		private void OnVarItemXmlCollectionChangedUpdateBL(object sender, IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
		{
			if (this.m_CollectionChangedUpdateBL != null)
			{
				this.m_CollectionChangedUpdateBL(this, new List<IVarLineStorage>(addedItems), deletedItems);
			}
		}

		/// <summary>
		/// Sets the same time on the container and on its parent object.
		/// </summary>
		private void UpdateVarTableTimeStamps(DateTime modifiedTimeStamp)
		{
			this.m_VarItemContainerData.GetAttributeSet<ICoreAttributes>().ModifiedTime = modifiedTimeStamp;
			this.m_VarItemContainerData.GetParent().GetAttributeSet<ICoreAttributes>().ModifiedTime = modifiedTimeStamp;
		}

		private readonly ICoreObject m_VarItemContainerData;

		/// <summary>
		/// InvalidId means update-BL notifications are not signed in; UpdateNotifications checks it
		/// before hooking added children.
		/// </summary>
		private NotificationId m_UpdateBLNotificationId = NotificationId.InvalidId;

		private NotificationId m_WriteNotificationId = NotificationId.InvalidId;

		/// <summary>
		/// IVarItemXml objects whose update-BL event is currently hooked by this instance.
		/// </summary>
		private IList<IVarItemXml> m_VarItemDataUpdateBLNotifications;

		/// <summary>
		/// IVarItemXml objects whose write event is currently hooked by this instance.
		/// </summary>
		private IList<IVarItemXml> m_VarItemDataWriteNotifications;

		private Func<ICoreObject, IVarItemXml> m_GetVarItemXmlFunc;

		private Action<SortedList<int, IVarLineStorage>, IList<IVarLineStorage>> m_UpdateCollectionAction;
	}
}
