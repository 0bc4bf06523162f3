/*
 * Forwards object-framework model changes for data blocks, user types, technological data blocks
 * and code blocks to one structure notification handler, converting each changed object into
 * block-interface change flags. SubscribeInternal has to run first: it loads the core context,
 * gets the notification service and registers write, read and undo callbacks, and all three feed
 * OnRootChanged, which gathers per-object flags and raises a single changed event. Read and undo
 * callbacks then flush the handler; write callbacks do not. Member-level interface changes arrive
 * through OnInterfaceChanged, where they are raised at once and also saved as Read changes per
 * item. Callers can also announce a created block directly, or a device change that affects every
 * eligible block linked to that device.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Infrastructure.DOL.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInterface.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
  /// <summary>
  /// Most members use m_Handler without a null check, so they rely on SubscribeInternal having set
  /// it; OnInterfaceChanged and FlushEvents are the only ones that test it first.
  /// </summary>
  internal sealed class StructureNotificationForwarder : DlcBase, IStructureNotificationForwarder, IStructureNotificationProvider, IEventBroadcast
  {
    /// <summary>
    /// Stays null when no writable persistence was found, because SubscribeInternal returns before
    /// assigning it.
    /// </summary>
    private IStructureNotificationHandler m_Handler;
    /// <summary>
    /// The three ids are handed back to GetChangedObjects, so each callback reads only the changes
    /// of its own subscription; Unsubscribe also uses them.
    /// </summary>
    private NotificationId m_WriteNotId;
    private NotificationId m_ReadNotId;
    private NotificationId m_UndoNotId;
    /// <summary>
    /// Assigned by GetOFNotificationBroker even when it then returns null; OnRootChanged resolves
    /// changed ids to core objects through it.
    /// </summary>
    private ICoreContext m_CoreContext;
    /// <summary>
    /// Set only when persistence exists and is writable, so it doubles as the marker that
    /// subscriptions were made.
    /// </summary>
    private INotificationService m_OFBroker;

    /// <summary>
    /// If persistence is missing or read-only, nothing is subscribed and the handler is not stored.
    /// </summary>
    void IStructureNotificationForwarder.SubscribeInternal(IWorkingContext context, IStructureNotificationHandler handler)
    {
      if (context == null)
        throw new ArgumentNullException(nameof (context));
      INotificationService notificationBroker = this.GetOFNotificationBroker();
      if (notificationBroker == null)
        return;
      this.m_Handler = handler;
      TypeId[] typeIdArray = new TypeId[4]
      {
        DataBlockData.TypeId,
        UserTypeData.TypeId,
        TechnologicalDataBlockData.TypeId,
        CodeBlockData.TypeId
      };
      // Write and undo add IncludeAttributeChanges and read does not, so only write and undo
      // request attribute-level changes, which the Name, Comment, Number and Type rules in
      // GetAttributeChangeTypes depend on.
      ModelChangeTypes modelChangeTypes = ModelChangeTypes.IncludeChanges | ModelChangeTypes.IncludeFrameworkObjectChanges;
      this.m_WriteNotId = notificationBroker.SubscribeNotification(NotificationType.Write, modelChangeTypes | ModelChangeTypes.IncludeAttributeChanges, (IEnumerable<TypeId>) typeIdArray, new ModelChangedNotificationHandler(this.OnRootChangedWrite));
      this.m_ReadNotId = notificationBroker.SubscribeNotification(NotificationType.Read, modelChangeTypes, (IEnumerable<TypeId>) typeIdArray, new ModelChangedNotificationHandler(this.OnRootChangedRead));
      this.m_UndoNotId = notificationBroker.SubscribeNotification(NotificationType.Undo, modelChangeTypes | ModelChangeTypes.IncludeAttributeChanges, (IEnumerable<TypeId>) typeIdArray, new ModelChangedNotificationHandler(this.OnRootChangedUndo));
    }

    /// <summary>
    /// Removes the subscriptions in reverse order of creation; does nothing if SubscribeInternal
    /// never obtained a broker.
    /// </summary>
    public void Unsubscribe()
    {
      if (this.m_OFBroker == null)
        return;
      this.m_OFBroker.UnsubscribeNotification(this.m_UndoNotId);
      this.m_OFBroker.UnsubscribeNotification(this.m_ReadNotId);
      this.m_OFBroker.UnsubscribeNotification(this.m_WriteNotId);
    }

    private void OnRootChangedWrite(
      NotificationType notificationType,
      Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
      IModelChanges modelChanges)
    {
      // Unlike the read and undo callbacks, no flush follows a write notification.
      this.OnRootChanged(this.m_WriteNotId, notificationType, modelChanges);
    }

    private void OnRootChangedUndo(
      NotificationType notificationType,
      Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
      IModelChanges modelChanges)
    {
      this.OnRootChanged(this.m_UndoNotId, notificationType, modelChanges);
      // Flushing after OnRootChanged means the event just raised for this notification is included
      // in the flush.
      this.FlushEvents();
    }

    private void OnRootChangedRead(
      NotificationType notificationType,
      Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
      IModelChanges modelChanges)
    {
      this.OnRootChanged(this.m_ReadNotId, notificationType, modelChanges);
      this.FlushEvents();
    }

    private INotificationService GetOFNotificationBroker()
    {
      this.m_CoreContext = (ICoreContext) this.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext", true);
      ICorePersistence persistence = this.m_CoreContext.Persistence;
      // A null result makes SubscribeInternal skip subscribing; m_OFBroker stays unset in that
      // case.
      if (persistence == null || persistence.IsReadOnly)
        return (INotificationService) null;
      this.m_OFBroker = persistence.GetService<INotificationService>();
      return this.m_OFBroker;
    }

    /// <summary>
    /// Null-conditional, so read and undo callbacks do not fail when no handler was stored.
    /// </summary>
    private void FlushEvents() => this.m_Handler?.Flush(false, true);

    /// <summary>
    /// Builds a map from ItemId (object id plus empty member id) to flags, plus the union of all
    /// flags, and raises one event from them. Example: a read notification in which block A is new
    /// and block B was deleted gives two entries and an aggregate of IsNewObject|DeleteObject.
    /// </summary>
    private void OnRootChanged(
      NotificationId id,
      NotificationType notificationType,
      IModelChanges modelChanges)
    {
      PEDictionary<ItemId, BlockInterfaceNotificationChangeTypes> pedictionary = new PEDictionary<ItemId, BlockInterfaceNotificationChangeTypes>();
      BlockInterfaceNotificationChangeTypes notificationChangeTypes1 = BlockInterfaceNotificationChangeTypes.NoChanges;
      foreach (ObjectId changedObject in modelChanges.GetChangedObjects(id))
      {
        IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObject);
        ICoreObject block = this.m_CoreContext.LookupInstance(changedObject);
        BlockInterfaceNotificationChangeTypes notificationChangeTypes = this.GetNotificationChangeTypes(notificationType, objectChanges, block);
        // Objects whose changes map to NoChanges never enter the map and add nothing to the
        // aggregate.
        if (notificationChangeTypes != BlockInterfaceNotificationChangeTypes.NoChanges)
        {
          ItemId key = new ItemId(changedObject, CommonObjectId.EmptyId);
          BlockInterfaceNotificationChangeTypes notificationChangeTypes2;
          // A second report for an object already in the map is only accepted in the Read case
          // below.
          if (pedictionary.TryGetValue(key, out notificationChangeTypes2))
          {
            if (NotificationType.Read == notificationType)
            {
              BlockInterfaceNotificationChangeTypes notificationChangeTypes3 = notificationChangeTypes | notificationChangeTypes2;
              // On Read, if the old and new flags together are exactly IsNewObject, the two
              // reports cancel and the entry is dropped. The IsNewObject bit is then cleared from
              // the aggregate unless another entry still holds exactly that value.
              if (notificationChangeTypes3 == BlockInterfaceNotificationChangeTypes.IsNewObject)
              {
                pedictionary.Remove(key);
                if (!pedictionary.ContainsValue(notificationChangeTypes))
                  notificationChangeTypes1 &= ~notificationChangeTypes;
                continue;
              }
            }
            // Any other duplicate, and any duplicate under write or undo, throws.
            throw new ArgumentException("the CoreObjectId:" + (object) key.StructureRoot + " of this element should have been changed, because " + notificationChangeTypes.ToString());
          }
          notificationChangeTypes1 |= notificationChangeTypes;
          pedictionary.Add(key, notificationChangeTypes);
        }
      }
      // No event is raised when no changed object produced a relevant flag.
      if (pedictionary.Count == 0)
        return;
      // Deferred projection over the map; the handler enumerates it when it consumes the items.
      IEnumerable<ItemData> itemsData = pedictionary.Select<KeyValuePair<ItemId, BlockInterfaceNotificationChangeTypes>, ItemData>((Func<KeyValuePair<ItemId, BlockInterfaceNotificationChangeTypes>, ItemData>) (kvp => new ItemData(kvp.Key, kvp.Value)));
      this.m_Handler.RaiseChangedEvent(notificationType, notificationChangeTypes1, itemsData);
    }

    /// <summary>
    /// Checks in priority order: created, then deleted, then attribute changes. The first attribute
    /// that gives a non-NoChanges result wins.
    /// </summary>
    private BlockInterfaceNotificationChangeTypes GetNotificationChangeTypes(
      NotificationType notificationType,
      IObjectChanges objectChanges,
      ICoreObject block)
    {
      if (objectChanges.IsCreated)
      {
        // Read and undo creations are always new objects. On write, the block must resolve and be
        // either a TRef or have a root part; otherwise the creation is ignored.
        if (notificationType != NotificationType.Write)
          return BlockInterfaceNotificationChangeTypes.IsNewObject;
        if (block == null)
          return BlockInterfaceNotificationChangeTypes.NoChanges;
        return !block.IsTRef && InterfaceModelHelper.GetRootPart(block) == null ? BlockInterfaceNotificationChangeTypes.NoChanges : BlockInterfaceNotificationChangeTypes.IsNewObject;
      }
      if (objectChanges.IsDeleted)
        return BlockInterfaceNotificationChangeTypes.DeleteObject;
      if (objectChanges.IsAttributesChanged)
      {
        // Returning at the first match means that if Name and Comment change together, only the
        // one enumerated first is reported.
        foreach (IAttributeChange attributeChange in StructureNotificationForwarder.GetChangedAttributes(objectChanges))
        {
          BlockInterfaceNotificationChangeTypes attributeChangeTypes = this.GetAttributeChangeTypes(attributeChange, block);
          if (attributeChangeTypes != BlockInterfaceNotificationChangeTypes.NoChanges)
            return attributeChangeTypes;
        }
      }
      return BlockInterfaceNotificationChangeTypes.NoChanges;
    }

    /// <summary>
    /// Maps one attribute change to flags; unlisted names, and Type changes from any set other than
    /// IGeneralDataBlockSourceData, give NoChanges.
    /// </summary>
    private BlockInterfaceNotificationChangeTypes GetAttributeChangeTypes(
      IAttributeChange attributeChange,
      ICoreObject block)
    {
      BlockInterfaceNotificationChangeTypes notificationChangeTypes = BlockInterfaceNotificationChangeTypes.NoChanges;
      switch (attributeChange.AttributeName)
      {
        case "Name":
          ITargetInfoContainer targetInfo = block.GetTargetInfo();
          // Without target info, a rename is not reported at all.
          if (targetInfo == null)
            break;
          notificationChangeTypes = BlockInterfaceNotificationChangeTypes.RenameObject;
          if (targetInfo.IsPlusPLC)
            notificationChangeTypes |= BlockInterfaceNotificationChangeTypes.RedefineRootStructure;
          break;
        case "Comment":
          notificationChangeTypes = BlockInterfaceNotificationChangeTypes.ChangeComment;
          break;
        case "Number":
          // Example: a Number change on an IsPlusPLC block with OnlySymbolicAccess set yields only
          // RedefineRootStructure; without that setting it also gets RedefineDataBlockAttributes.
          // Non-IsPlusPLC blocks get only RedefineDataBlockAttributes.
          IIECPLObject iecplObject = block.GetIECPLObject();
          if (iecplObject != null && iecplObject.PLC.IsPlusPLC)
          {
            BlockInterfaceNotificationChangeTypes notificationChangeTypes2 = BlockInterfaceNotificationChangeTypes.RedefineRootStructure;
            if (!iecplObject.OnlySymbolicAccess)
              notificationChangeTypes2 |= BlockInterfaceNotificationChangeTypes.RedefineDataBlockAttributes;
            notificationChangeTypes = notificationChangeTypes2;
          }
          else
            notificationChangeTypes = BlockInterfaceNotificationChangeTypes.RedefineDataBlockAttributes;
          break;
        case "Type":
          if (attributeChange.AttributeSetInfo.FullName == typeof (IGeneralDataBlockSourceData).FullName)
            notificationChangeTypes = BlockInterfaceNotificationChangeTypes.ChangeStructureType;
          break;
      }
      return notificationChangeTypes;
    }

    /// <summary>
    /// Keeps only changes from four attribute sets, matched by full interface name.
    /// </summary>
    private static IEnumerable<IAttributeChange> GetChangedAttributes(
      IObjectChanges objectChanges)
    {
      return objectChanges.GetChangedAttributes().Where<IAttributeChange>((Func<IAttributeChange, bool>) (c => c.AttributeSetInfo.FullName == typeof (ICoreAttributes).FullName || c.AttributeSetInfo.FullName == typeof (IGeneralBlockSourceData).FullName || c.AttributeSetInfo.FullName == typeof (IGeneralDataBlockSourceData).FullName || c.AttributeSetInfo.FullName == typeof (IMakeData).FullName));
    }

    /// <summary>
    /// Raises one write IsNewObject event for the block right away, with no flush and no
    /// model-change lookup.
    /// </summary>
    void IStructureNotificationProvider.RaiseBlockCreatedEvent(ICoreObject block)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      BlockInterfaceNotificationChangeTypes notificationChangeTypes = BlockInterfaceNotificationChangeTypes.IsNewObject;
      ItemData[] itemsData = new ItemData[1]
      {
        new ItemData(new ItemId(block.Id, CommonObjectId.EmptyId), notificationChangeTypes)
      };
      this.m_Handler.RaiseChangedEvent(NotificationType.Write, notificationChangeTypes, (IEnumerable<ItemData>) itemsData);
    }

    /// <summary>
    /// Every leaf software object linked to the device that passes the structure-provider filter
    /// gets RedefineRootStructure. The event is raised even when the list is empty.
    /// </summary>
    void IStructureNotificationProvider.RaiseDeviceFirmwareVersionChangedEvent(
      ICoreObject device,
      NotificationType notificationType)
    {
      if (device == null)
        throw new ArgumentNullException(nameof (device));
      BlockInterfaceNotificationChangeTypes interfaceNotificationChangeTypes = BlockInterfaceNotificationChangeTypes.RedefineRootStructure;
      PEList<ItemData> peList = new PEList<ItemData>();
      using (ICoreObjectCollection linkedObjects = device.GetLinkedObjects(ControllerTargetData.SWObjectsBelongingToMe, GetLinkedObjectsFlags.ExcludeTRefChildren | GetLinkedObjectsFlags.Aggregated | GetLinkedObjectsFlags.Leaves))
      {
        foreach (ICoreObject coreObject in linkedObjects)
        {
          if (StructureProviderUtilities.TheBlockMayBeUsedByStructureProviderClients(coreObject.GetIECPLObject()))
            peList.Add(new ItemData(new ItemId(coreObject.Id, CommonObjectId.EmptyId), interfaceNotificationChangeTypes));
        }
      }
      // ToArray hands the handler a fixed snapshot rather than the live list.
      this.m_Handler.RaiseChangedEvent(notificationType, interfaceNotificationChangeTypes, (IEnumerable<ItemData>) ((IEnumerable<ItemData>) peList).ToArray<ItemData>());
    }

    /// <summary>
    /// Ignored when no handler is set or the block is filtered out. insideUndo selects Undo over
    /// Write. Deleted, added and changed members are each raised as separate events, in that order.
    /// </summary>
    void IEventBroadcast.OnInterfaceChanged(
      IIECPLObject iecplObject,
      bool insideUndo,
      ICollection<DeletedEventArgs> deletedEventArgs,
      ICollection<AddedEventArgs> addedEventArgs,
      ICollection<ChangedEventArgs> changedEventArgs)
    {
      if (iecplObject == null)
        throw new ArgumentNullException(nameof (iecplObject));
      if (this.m_Handler == null || !StructureProviderUtilities.TheBlockMayBeUsedByStructureProviderClients(iecplObject))
        return;
      NotificationType notificationType = insideUndo ? NotificationType.Undo : NotificationType.Write;
      if (deletedEventArgs != null)
      {
        BlockInterfaceMemberChanges changes = new BlockInterfaceMemberChanges(deletedEventArgs);
        this.OnMemberChanged(notificationType, changes);
      }
      if (addedEventArgs != null)
      {
        BlockInterfaceMemberChanges changes = new BlockInterfaceMemberChanges(addedEventArgs);
        this.OnMemberChanged(notificationType, changes);
      }
      if (changedEventArgs == null)
        return;
      BlockInterfaceMemberChanges changes1 = new BlockInterfaceMemberChanges(iecplObject, changedEventArgs);
      // A root exchange is reported before the member changes of the same call.
      if (changes1.RootWasExchanged)
        this.OnRootExchanged(notificationType, iecplObject);
      this.OnMemberChanged(notificationType, changes1);
    }

    /// <summary>
    /// Reports the block as deleted and then as new in two separate events. It then saves the
    /// combined DeleteObject|IsNewObject mapping for the block as a Read change.
    /// </summary>
    private void OnRootExchanged(
      NotificationType notificationType,
      IIECPLObject iecplObject)
    {
      ItemId id = new ItemId(iecplObject.CoreObject.Id, CommonObjectId.EmptyId);
      ItemData[] itemsData = new ItemData[1]
      {
        new ItemData(id, BlockInterfaceNotificationChangeTypes.DeleteObject)
      };
      this.m_Handler.RaiseChangedEvent(notificationType, BlockInterfaceNotificationChangeTypes.DeleteObject, (IEnumerable<ItemData>) itemsData);
      itemsData = new ItemData[1]
      {
        new ItemData(id, BlockInterfaceNotificationChangeTypes.IsNewObject)
      };
      this.m_Handler.RaiseChangedEvent(notificationType, BlockInterfaceNotificationChangeTypes.IsNewObject, (IEnumerable<ItemData>) itemsData);
      ItemChanges changedChanges = this.m_Handler.MapToItemChanges(BlockInterfaceNotificationChangeTypes.DeleteObject | BlockInterfaceNotificationChangeTypes.IsNewObject);
      this.m_Handler.SaveChangedEvent(NotificationType.Read, changedChanges, id);
    }

    /// <summary>
    /// Stops silently when there are no flags, when the handler maps them to no item changes, or
    /// when no members changed. Otherwise it raises one event and saves a Read change for each
    /// item.
    /// </summary>
    private void OnMemberChanged(
      NotificationType notificationType,
      BlockInterfaceMemberChanges changes)
    {
      if (changes.ChangeTypes == BlockInterfaceNotificationChangeTypes.NoChanges)
        return;
      ItemChanges changeTypes = this.m_Handler.MapToItemChanges(changes.ChangeTypes);
      if (changeTypes == ItemChanges.NoChanges)
        return;
      PEList<IBlockInterfaceNotificationChanges> changedMembers = changes.GetChangedMembers();
      if (changedMembers.Count == 0)
        return;
      // Materialised with ToList because the items are used twice, once for the event and once for
      // saving.
      List<ItemData> changedItems = ((IEnumerable<ItemData>) this.m_Handler.TransformMemberInformationContainerToItemId(changedMembers)).ToList<ItemData>();
      this.m_Handler.RaiseChangedEvent(notificationType, changes.ChangeTypes, (IEnumerable<ItemData>) changedItems);
      foreach (ItemData itemData in changedItems)
        this.m_Handler.SaveChangedEvent(NotificationType.Read, changeTypes, itemData.Id);
    }
  }
}
