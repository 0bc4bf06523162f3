/*
 * Turns the object model's attribute-changed notifications for one var item data object and its
 * parent into events about var line storages. Subscribing to any public event signs in
 * notifications of that event's type (Write or UpdateBackground) on both objects, at most once per
 * type. They are signed out again once both events of that type have no handlers. When a
 * notification arrives, the ItemData attribute of the item and the LineComments attribute of its
 * parent are queried for added, deleted and changed lines. The results are merged without
 * duplicates, an optional collection-update callback runs, and the events of the arriving type are
 * raised.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling {
  /// <summary>
  /// Write and UpdateBackground subscriptions are kept apart: each type has its own notification
  /// ids, its own stored parent and its own pair of events.
  /// </summary>
  internal class VarItemXmlNotifications : IVarItemXmlNotifications, IVarLineCollectionStorageNotifications {
    readonly ICoreObject m_VarItemData;
    /// <summary>
    /// InvalidId marks a notification as not signed in; sign-in checks it so repeated subscriptions
    /// do not sign in twice, and sign-out resets to it.
    /// </summary>
    private NotificationId m_UpdateVarItemDataBLNotificationId = NotificationId.InvalidId;
    private NotificationId m_WriteVarItemDataNotificationId = NotificationId.InvalidId;
    private NotificationId m_UpdateBLVarItemDataParentNotificationId = NotificationId.InvalidId;
    private NotificationId m_WriteVarItemDataParentNotificationId = NotificationId.InvalidId;
    /// <summary>
    /// The parent objects the parent ids were obtained on, so sign-out releases on the same object;
    /// cleared to null on sign-out.
    /// </summary>
    private ICoreObject m_WriteVarItemDataParent;
    private ICoreObject m_UpdateBLVarItemDataParent;
    Func<int, IVarLineStorage> m_GetStorageByUIdFunc;
    /// <summary>
    /// Optional; when null, OnAttributeChanged skips the collection update and only raises events.
    /// </summary>
    Action<SortedList<int, IVarLineStorage>, IList<IVarLineStorage>> m_UpdateCollectionAction;
    Func<ICoreObject, IVarItemXml> m_GetVarItemXmlFunc;
    Func<Dictionary<int, ICoreTextDataAccess>> m_GetLineComments;

    public VarItemXmlNotifications(ICoreObject varItemData, Func<ICoreObject, IVarItemXml> getVarItemXmlFunc, Func<int, IVarLineStorage> getStorageByUIdFunc,
                                   Func<Dictionary<int, ICoreTextDataAccess>> getLineComments,
                                   Action<SortedList<int, IVarLineStorage>, IList<IVarLineStorage>> updateCollectionAction = null) {
      m_VarItemData = varItemData;
      m_GetVarItemXmlFunc = getVarItemXmlFunc;
      m_GetStorageByUIdFunc = getStorageByUIdFunc;
      m_UpdateCollectionAction = updateCollectionAction;
      m_GetLineComments = getLineComments;
    }

    public IVarItemXml VarItemXml {
      get {
        // Not cached: each read calls the supplied function on m_VarItemData again.
        return m_GetVarItemXmlFunc(m_VarItemData);
      }
    }

    /// <summary>
    /// Sign-in runs before the handler is added and sign-out after it is removed, because sign-out
    /// only releases once both Write events have no handlers left.
    /// </summary>
    public event VarLineXmlDataChanged VarLineXmlDataChangedWrite {
      add {
        SignInAttributesChangedNotifications(NotificationType.Write);
        m_VarLineXmlDataChangedWrite += value;
      }
      remove {
        m_VarLineXmlDataChangedWrite -= value;
        SignOutAttributesChangedNotifications(NotificationType.Write);
      }
    }

    event VarLineXmlDataChanged m_VarLineXmlDataChangedWrite;

    /// <summary>
    /// Same pattern as the Write event, but for UpdateBackground notifications.
    /// </summary>
    public event VarLineXmlDataChanged VarLineXmlDataChangedUpdateBL {
      add {
        SignInAttributesChangedNotifications(NotificationType.UpdateBackground);
        m_VarLineXmlDataChangedUpdateBL += value;
      }
      remove {
        m_VarLineXmlDataChangedUpdateBL -= value;
        SignOutAttributesChangedNotifications(NotificationType.UpdateBackground);
      }
    }
    
    event VarLineXmlDataChanged m_VarLineXmlDataChangedUpdateBL;

    /// <summary>
    /// Shares the Write sign-in with VarLineXmlDataChangedWrite: the first subscriber to either
    /// signs in, and notifications are released only when both are empty.
    /// </summary>
    public event CollectionChanged CollectionChangedWrite {
      add {
        SignInAttributesChangedNotifications(NotificationType.Write);        
        m_CollectionChangedWrite += value;
      }
      remove {
        m_CollectionChangedWrite -= value;
        SignOutAttributesChangedNotifications(NotificationType.Write);        
      }
    }
    
    event CollectionChanged m_CollectionChangedWrite;

    /// <summary>
    /// Shares the UpdateBackground sign-in with VarLineXmlDataChangedUpdateBL.
    /// </summary>
    public event CollectionChanged CollectionChangedUpdateBL {
      add {
        SignInAttributesChangedNotifications(NotificationType.UpdateBackground);
        m_CollectionChangedUpdateBL += value;
      }
      remove {
        m_CollectionChangedUpdateBL -= value;
        SignOutAttributesChangedNotifications(NotificationType.UpdateBackground);        
      }
    }
    
    event CollectionChanged m_CollectionChangedUpdateBL;

    private void SignInAttributesChangedNotifications(NotificationType notificationType) {
      // The parent is looked up at sign-in and the one signed in on is stored, so sign-out
      // releases the same object even if the parent has changed since.
      ICoreObject varItemDataParent = m_VarItemData.GetParent();

      // The InvalidId check makes this a no-op for every subscriber after the first of this type;
      // the item and its parent are both routed to OnAttributeChanged.
      if (notificationType == NotificationType. Write &&
          m_WriteVarItemDataNotificationId == NotificationId.InvalidId) {
        m_WriteVarItemDataNotificationId = NotificationSupport.SignInNotificationsFor(m_VarItemData, notificationType, ModelChangeTypes. AttributesChanged, OnAttributeChanged);
        m_WriteVarItemDataParentNotificationId = NotificationSupport.SignInNotificationsFor(varItemDataParent, notificationType, ModelChangeTypes. AttributesChanged, OnAttributeChanged);
        m_WriteVarItemDataParent = varItemDataParent;
      }
      
      if(notificationType == NotificationType.UpdateBackground &&
         m_UpdateVarItemDataBLNotificationId == NotificationId.InvalidId) {
        m_UpdateVarItemDataBLNotificationId = NotificationSupport.SignInNotificationsFor(m_VarItemData, notificationType, ModelChangeTypes.AttributesChanged, OnAttributeChanged);
        m_UpdateBLVarItemDataParentNotificationId = NotificationSupport.SignInNotificationsFor(varItemDataParent, notificationType, ModelChangeTypes.AttributesChanged, OnAttributeChanged);
        m_UpdateBLVarItemDataParent = varItemDataParent;
      }
    }

    private void SignOutAttributesChangedNotifications(NotificationType notificationType) {
      // Each release needs both events of the type to be empty and the id to be valid, so removing
      // one handler while another of the same type remains keeps notifications active.
      if (notificationType == NotificationType.Write &&
          m_CollectionChangedWrite == null && m_VarLineXmlDataChangedWrite == null &&
          m_WriteVarItemDataNotificationId != NotificationId.InvalidId) {
        NotificationSupport.SignOutNotificationsFor(m_VarItemData, m_WriteVarItemDataNotificationId);
        m_WriteVarItemDataNotificationId = NotificationId.InvalidId;
      }

      if (notificationType == NotificationType.UpdateBackground &&
        m_CollectionChangedUpdateBL == null && m_VarLineXmlDataChangedUpdateBL == null &&
        m_UpdateVarItemDataBLNotificationId != NotificationId.InvalidId) {
        NotificationSupport.SignOutNotificationsFor(m_VarItemData, m_UpdateVarItemDataBLNotificationId);
        m_UpdateVarItemDataBLNotificationId = NotificationId.InvalidId;
      }

      // The parent is released through the stored reference, then the reference is cleared.
      if (notificationType == NotificationType.Write &&
          m_CollectionChangedWrite == null && m_VarLineXmlDataChangedWrite == null &&
          m_WriteVarItemDataParentNotificationId != NotificationId.InvalidId) {
        NotificationSupport.SignOutNotificationsFor(m_WriteVarItemDataParent, m_WriteVarItemDataParentNotificationId);
        m_WriteVarItemDataParentNotificationId = NotificationId.InvalidId;
        m_WriteVarItemDataParent = null;
      }

      if (notificationType == NotificationType.UpdateBackground &&
        m_CollectionChangedUpdateBL == null && m_VarLineXmlDataChangedUpdateBL == null &&
        m_UpdateBLVarItemDataParentNotificationId != NotificationId.InvalidId) {
        NotificationSupport.SignOutNotificationsFor(m_UpdateBLVarItemDataParent, m_UpdateBLVarItemDataParentNotificationId);
        m_UpdateBLVarItemDataParentNotificationId = NotificationId.InvalidId;
        m_UpdateBLVarItemDataParent = null;
      }
    }

    /// <summary>
    /// Called for changes on the item or its parent; builds fresh result collections on each call
    /// and routes them only to the events of the arriving notification type.
    /// </summary>
    private void OnAttributeChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
      // Added lines are keyed by int and ordered by IndexComparer, so handlers receive
      // addedItems.Values in that order.
      SortedList<int, IVarLineStorage> addedItems = new SortedList<int, IVarLineStorage>(new IndexComparer());
      IList<IVarLineStorage> deletedItems = new List<IVarLineStorage>();
      IDictionary<IVarLineStorage, IList<String>> changedItems = new Dictionary<IVarLineStorage, IList<String>>();

      AddChangedObjects(m_VarItemData, "ItemData", modelChanges, addedItems, deletedItems, changedItems);
      // The parent is looked up again here instead of using the stored references; a null or
      // deleted parent is skipped inside AddChangedObjects.
      AddChangedObjects(m_VarItemData.GetParent(), "LineComments", modelChanges, addedItems, deletedItems, changedItems);

      // The collection update runs before any event handler is called.
      if (m_UpdateCollectionAction != null) {
        m_UpdateCollectionAction(addedItems, deletedItems);
      }

      // Events are raised even when all collections are empty; addedItems.Values is copied into a
      // new List, while deletedItems and changedItems are passed as built.
      if (notificationType == NotificationType.UpdateBackground) {
        if (m_CollectionChangedUpdateBL != null) {
          m_CollectionChangedUpdateBL(this, new List<IVarLineStorage>(addedItems.Values), deletedItems);
        }
        if (m_VarLineXmlDataChangedUpdateBL != null) {
          m_VarLineXmlDataChangedUpdateBL(this, changedItems);
        }
      } else if (notificationType == NotificationType.Write) {
        if (m_CollectionChangedWrite != null) {
          m_CollectionChangedWrite(this, new List<IVarLineStorage>(addedItems.Values), deletedItems);
        }
        if (m_VarLineXmlDataChangedWrite != null) {
          m_VarLineXmlDataChangedWrite(this, changedItems);
        }
      }
    }

    private void AddChangedObjects(ICoreObject changeObject, String changedObjectName, IModelChanges modelChanges, SortedList<int, IVarLineStorage> addedItems,
                                   IList<IVarLineStorage> deletedItems, IDictionary<IVarLineStorage, IList<string>> changedItems) {

      // A null, deleting or deleted object contributes nothing and returns before the argument
      // checks below.
      if (changeObject == null || changeObject.IsDeleting || changeObject.IsDeleted) {
        return;
      }

      if (string.IsNullOrEmpty(changedObjectName)) {
        throw new ArgumentNullException("changedObjectName");
      }
      if (addedItems == null) {
        throw new ArgumentNullException("addedItems");
      }
      if (deletedItems == null) {
        throw new ArgumentNullException("deletedItems");
      }
      if (changedItems == null) {
        throw new ArgumentNullException("changedItems");
      }

      // Changes are looked up by the object's Id; no entry means this notification did not touch
      // the object.
      IObjectChanges objectChange = modelChanges.GetObjectChanges(changeObject.Id);

      if (objectChange == null) {
        return;
      }

      SortedList<int, IVarLineStorage> added = null;
      IList<IVarLineStorage> deleted = null;
      IDictionary<IVarLineStorage, IList<string>> changed = null;

      if (objectChange.IsAttributesChanged) {
        IEnumerable<IAttributeChange> attributeChanges = objectChange.GetChangedAttributes();
        foreach (var attributeChange in attributeChanges) {
          // Matches either the attribute's own name or the name of its attribute set, e.g.
          // "LineComments" on the parent.
          if(attributeChange.AttributeName == changedObjectName || attributeChange.AttributeSetInfo.Name == changedObjectName) {
            IVarItemXml varItemXml = VarItemXml;

            // The out values are overwritten on each matching change, so added, deleted and
            // changed hold the results of the last match; with no match they stay null and the
            // merge adds nothing.
            varItemXml.GetChangedItems(changedObjectName, out added, out deleted, out changed);
          }
        }
      }

      ConcatChangeItemLists(added, deleted, changed, addedItems, deletedItems, changedItems);
    }

    /// <summary>
    /// Merges one query's results into the accumulated collections without duplicates; a null input
    /// collection is skipped.
    /// </summary>
    private static void ConcatChangeItemLists(SortedList<int, IVarLineStorage> added, IList<IVarLineStorage> deleted, IDictionary<IVarLineStorage, IList<string>> changed,
                                              SortedList<int, IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems, IDictionary<IVarLineStorage, IList<string>> changedItems) {
      if (added != null) {
        foreach (KeyValuePair<int, IVarLineStorage> addObj in added) {
          // For an index already present, the storage seen first is kept.
          if (!addedItems.ContainsKey(addObj.Key)) {
            addedItems.Add(addObj.Key, addObj.Value);
          }
        }
      }

      if (deleted != null) {
        foreach (var deletedObj in deleted) {
          // Duplicates are found with Contains, so a storage deleted under both ItemData and
          // LineComments is listed once.
          if (!deletedItems.Contains(deletedObj)) {
            deletedItems.Add(deletedObj);
          }
        }
      }

      if (changed != null) {
        foreach (KeyValuePair<IVarLineStorage, IList<string>> changedObj in changed) {
          if(!changedItems.ContainsKey(changedObj.Key)) {
            changedItems.Add(changedObj.Key, changedObj.Value);
          }
          else {
            // For a line already present, new attribute names are appended to its existing list;
            // e.g. [Value] merged with [Comment, Value] becomes [Value, Comment].
            foreach (var changedObjAttr in changedObj.Value) {
              if (!changedItems[changedObj.Key].Contains(changedObjAttr)) {
                changedItems[changedObj.Key].Add(changedObjAttr);
              }
            }
          }
        }
      }
    }
  }
}
