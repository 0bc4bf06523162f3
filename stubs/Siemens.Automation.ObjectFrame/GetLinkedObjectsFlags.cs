// Stands in for the host framework's object frame: how linked objects are looked up. The objects in
// memory have only the links their relations hold, so every lookup gives those.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Flags]
    public enum GetLinkedObjectsFlags
    {
        None = 0,
        GetDestObjects = 1,
        GetLinkedObjectsFromDropletManager = 2,
        Childs = 4,
        Children = Childs,
    }
}
