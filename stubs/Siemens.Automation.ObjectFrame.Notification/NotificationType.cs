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
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Immediate = 6,
        ModelChangedNotification = 7,
        ModelNotification = 8,
        Persistence = 9,
        Undo = 10,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UndoRedo = 11,
        Modify = 12,
        StructureChange = 13,
        ModelChanges = 14,
        PreWrite = 15,
        PostPersist = 16,
        UpdateBL = 17,
        AttributeChanged = 18,
        Updated = 19,
        Object = 20,
        Concurrent = 21,
        DomainObject = 22,
        ReadOnly = 23,
        Ongoing = 24,
        Basic = 25,
        Post = 26,
    }
}
