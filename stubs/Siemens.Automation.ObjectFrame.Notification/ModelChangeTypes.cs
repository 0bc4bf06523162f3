// Stands in for the host framework's object frame: the kinds of change of an object, one flag each, in
// the order IObjectChanges tells them. ObjectAdded, ObjectRemoved, AttributeChanged, LinkAdded and
// LinkRemoved are the names other callers give the same flags (a link added or removed is a change of
// the links).
using System;

namespace Siemens.Automation.ObjectFrame.Notification
{
    [Flags]
    public enum ModelChangeTypes
    {
        None = 0,
        Created = 1,
        Deleted = 2,
        AttributesChanged = 4,
        LinksChanged = 8,
        LinkSequenceChanged = 16,
        FixedIndexLinksPositionChanged = 32,
        Changed = 64,
        ObjectAdded = Created,
        ObjectRemoved = Deleted,
        AttributeChanged = AttributesChanged,
        AttributeValueChanged = AttributesChanged,
        // A module was plugged or removed.
        ModuleChanged = Created | Deleted,
        LinkAdded = LinksChanged,
        LinkRemoved = LinksChanged,
        All = -1,
        Attribute = 128,
        ChildAdded = 256,
        ChildRemoved = 512,
        PreferenceDataChanged = 1024,
        Structure = 2048,
        Updated = 0x1000,
        PropertyChanged = 0x2000,
        // The names the DP/PA master's ACF gives the changes it hears of: of the objects in a container, of the links and of the attributes.
        Container = ChildAdded | ChildRemoved,
        Links = LinksChanged,
        Attributes = AttributesChanged,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AnyModelChanged = 8193,
        AtomicChange = 8194,
        AtomicCreation = 8195,
        AttributeChange = 8196,
        AttributeModified = 8197,
        AttributesChange = 8198,
        BusinessLogicDisposing = 8199,
        Change = Changed,
        ChildCollection = 8201,
        CoreObjectAttributesChanged = 8202,
        Create = 8203,
        // The data bags test these two as the flags of a created or deleted object.
        CreatedObject = Created,
        Creation = 8205,
        // The deletion of an object (073's FOM notification factory hears of Add | Delete, which 064 maps as ObjectCreatedOrDeleted).
        Delete = Deleted,
        DeletedObject = Deleted,
        Deletion = 8208,
        HierarchyTreeChange = 8209,
        Link = 8210,
        LinkDeleted = 8211,
        LinkModified = 8212,
        LinksChange = 8213,
        LinksRemoved = 8214,
        MarkAsModified = 8215,
        ObjectDeleted = Deleted,
        ObjectInserted = Created,
        ObjectModelChanged = 8218,
        ObjectModified = Changed,
        ObjectStatus = 8220,
        ObjectsCreated = 8221,
        OnAttributeChanged = 8222,
        OutLinkChanged = 8223,
        Refreshed = 0x100000, // tested as a flag: the bit ObjectLinksChanged held before it became an alias
        RelationAttributeChanged = 8225,
        RelationTargetAdded = 8226,
        RelationTargetRemoved = 8227,
        Renamed = 8228,
        RestoreCompleted = 8229,
        Transient = 8230,
        Unlink = 8231,
        UpdatedInPersistent = 8232,
        UpdatedInTransient = 8233,
        UserModified = 8234,
        ValueSet = 8235,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        IncludeAttributeChanges = 16384,
        IncludeChanges = 32768,
        IncludeFrameworkObjectChanges = 65536,
        Modified = Changed,
        ObjectChanged = 262144,
        ObjectCreated = Created,
        ObjectLinksChanged = LinksChanged,
        Update = 2097152,
        Loaded = 8236,
        Objects = 8237,
        Long = 8238,
        Well = 8239,
        LinkedObjects = 8240,
        MembershipChanges = 8241,
        // Tested as flags of their own (a notification can carry both): bits freed from names that are aliases now.
        CoreObject = 0x20000,
        CoreAttribute = 0x80000,
        DELETED = 0x400000,
        BusinessLogic = 0x800000,
        Removed = 0x1000000,
        Added = 0x2000000,
        Application = 0x4000000,
        DataLoadStarted = 0x8000000,
        DataLoadFinished = 0x10000000,
        Cleared = 0x20000000,
        New = Created,
        DataChanged = AttributesChanged,
        StructureChanged = Structure,
        RecursiveChildChanged = ChildAdded | ChildRemoved,
        ModeChanged = 1 << 30,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        DataAttributes = AttributesChanged,
        // Members the safety parts name: the changes after a creation or deletion are those flags; a relation is a
        // link; a persistent object's change is a change; Post (tested as a flag of its own) takes the last free bit.
        AfterCreate = Created,
        AfterDelete = Deleted,
        RelationChanged = LinksChanged,
        RelationChangedEx = LinksChanged,
        IncomingLinkAdded = LinksChanged,
        IncomingLinkRemoved = LinksChanged,
        PersistentObjectChange = Changed,
        Post = 1 << 31,
        PostDelete = Post | Deleted,
        // The change kinds 064's FailsafeNotificationService maps (keys of one map, so each combination stays distinct) and
        // 049's block table subscribes to: a creation in an external archive and a delete mark take values after the
        // highest small one (no bit is free); the rest are the flags they name.
        ObjectCreatedExternalArchive = 8242,
        ObjectDeleteMarked = 8243,
        ObjectCreatedOrDeleted = Created | Deleted,
        RelationsChanged = LinksChanged,
        ChildRelationsChanged = ChildAdded | ChildRemoved,
        ContentChanged = Changed,
        // A change of the links (the safety UI's link operators hear of added and removed links by it).
        LinkChange = LinksChanged,
        LinkChanged = LinksChanged,
        // The safety UI's attribute operator (074) hears of attribute changes by this name.
        AttributeChanges = AttributesChanged,
        // Members the safety integration (073) names: an object added is a creation, a sub object's (or a
        // construction's) creation or deletion a child added or removed; the common changes of an object are its
        // creation, deletion, attributes and links; its structure its creation and deletion; the structure of its
        // links their change and their order; other changes a change.
        Add = Created,
        SubObjectCreated = ChildAdded,
        SubObjectDeleted = ChildRemoved,
        ConstructionAdded = ChildAdded,
        ConstructionRemoved = ChildRemoved,
        CommonChanges = Created | Deleted | AttributesChanged | LinksChanged,
        ObjectStructure = Created | Deleted,
        LinkStructure = LinksChanged | LinkSequenceChanged,
        OBJECT_ATTRIBUTES_CHANGED = AttributesChanged,
        Others = Changed,
        // 055's module info logic: a change of attributes whatever their data type.
        AttributeChangedDatatypeIndependent = AttributesChanged,
        // 074's safety view: a change of an object's name (an attribute).
        Name = AttributesChanged,
    }
}
