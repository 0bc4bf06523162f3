/*
 * Names the notification kinds, such as link, tag, tag constant, undo, block, UDT, named value
 * type, interface item, library, PLC exchange, unit and instruction proxy events.
 * INotificationQueueEntry reports its kind through this type.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal enum SubscriptionKeys
    {
        /// <summary>
        /// Values are implicit, counting up from 0, so inserting or reordering members changes the
        /// numbers of all later members.
        /// </summary>
        OnLinkCreated,
        OnTagCreatedDeleted,
        OnTagCreatedDeletedChanged,
        OnTagChanged,
        OnTagConstantCreatedDeleted,
        OnTagConstantCreatedDeletedChanged,
        OnTagConstantChanged,
        OnUndoIdentCreatedDeleted,
        OnUndoIdentChanged,
        OnCodeBlockChanged,
        OnCodeBlockDeleted,
        OnDataBlockChanged,
        OnDataBlockDeleted,
        OnUDTChanged,
        OnUDTDeleted,
        OnIdentCreated,
        OnNamedValueTypeChanged,
        OnInterfaceItemCreatedDeleted,
        OnInterfaceItemChanged,
        OnBlockCreatedDeleted,
        OnBlockChanged,
        OnInternalBlockAttrChanged,
        OnDbLinkChanged,
        OnOffsetStateChanged,
        OnLibElementDeleting,
        OnLibElementDeleted,
        OnLibTypeUpdated,
        OnLibProfileUpdated,
        OnPlcExchanged,
        OnIdentPartCreated,
        OnUnitReferencesChanged,
        OnUnitCodeElementUnitChanged,
        OnUnitCodeElementAccessQualifierChanged,
        OnUnitNameChanged,
        OnInstructionProxyCreatedDeleted,
    }
}
