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
        // Members the callers name that this copy lacked.
        Add = 6,
        Added = 7,
        Any = 8,
        BulkWrite = 9,
        ChangedFromCompiler = 10,
        CommandIO = 11,
        CommandProgram = 12,
        CommandProgramAndIO = 13,
        CommittedTransaction = 14,
        Compile = 15,
        CoreObject = 16,
        Create = 17,
        Created = 18,
        Delete = 19,
        DirtyEvent = 20,
        Event = 21,
        Finished = 22,
        IdentCreate = 23,
        IdentModified = 24,
        Immediate = 25,
        ImportBlocksFinish = 26,
        ImportIdentsFinish = 27,
        Klotho = 28,
        Model = 29,
        Modified = 30,
        Modify = 31,
        NEW = 32,
        New = 33,
        None = 34,
        Notification = 35,
        ObjectModified = 36,
        OnUndo = 37,
        PostEventNotification = 38,
        Propagating = 39,
        SemanticChangeDeferred = 40,
        Total = 41,
        UNDO = 42,
        UPDATED = 43,
        Undo = 44,
        UndoEventNotification = 45,
        UndoRedoPerformed = 46,
        UpdateBL = 47,
        Updated = 48,
        // Members the callers name that this copy lacked.
        Deleted = 49,
        Notify = 50,
        ReUseDeleted = 51,
        // Members the callers name that this copy lacked.
        CHANGED = Changed,
    }
}
