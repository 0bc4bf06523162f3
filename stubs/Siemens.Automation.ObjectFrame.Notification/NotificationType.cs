// Stands in for the host framework's object frame: the kind of notification a subscriber asks for. The
// context in memory reports writes as each change is made, updates once the operation that made them
// (creating an object, deleting it, writing an attribute) or the transaction opened around it is done;
// it reports no reads and nothing before collections are modified. Write and Update are the names
// other callers give Writes and Updates; Changed is the name the ladder/FBD net handlers give Updates.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public enum NotificationType
    {
        Writes,
        Updates,
        Read,
        BeforeModifyCollections,
        Write = Writes,
        Update = Updates,
        Changed = Updates,
        // The names the hardware configuration's dialogs give the updates after a change of the model.
        Change = Updates,
        ModelChanged = Updates,
        ModelChangedCore = Updates,
        Attribute = Updates,
        ModelChange,
        ObjectChanged,
        PropertyChange,
        ValueChanged,
        // The hardware configuration's ACFs ask for the updates of the hardware objects under this name.
        HardwareConfiguration = Updates,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UndoRedo = 6,
        Modify = 7,
        StructureChange = 8,
        ModelChanges = 9,
        PreWrite = 10,
        PostPersist = 11,
        UpdateBL = 12,
        AttributeChanged = 13,
        Updated = 14,
        Object = 15,
        Concurrent = 16,
        DomainObject = 17,
        ReadOnly = 18,
        Undo = 19,
        Ongoing = 20,
        Basic = 21,
        Post = 22,
    }
}
