// Stands in for the host framework's object frame: the kinds of change of an object, one flag each, in
// the order IObjectChanges tells them.
using System;

namespace Siemens.Automation.ObjectFrame.Notification
{
    [Flags]
    public enum ModelChangeTypes
    {
        Created = 1,
        Deleted = 2,
        AttributesChanged = 4,
        LinksChanged = 8,
        LinkSequenceChanged = 16,
        FixedIndexLinksPositionChanged = 32,
        Changed = 64,
    }
}
