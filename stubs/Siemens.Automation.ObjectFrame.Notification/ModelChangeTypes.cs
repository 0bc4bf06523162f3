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
    }
}
