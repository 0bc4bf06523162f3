// Stands in for the host framework's object frame: an array of GUIDs as an attribute value (053's conversion stores a
// library's version GUIDs so in the compilation info's map of used libraries).
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayGuid : CoreValueArray<Guid>
    {
        public CoreArrayGuid()
            : base(null)
        {
        }

        public CoreArrayGuid(Guid[] initialData)
            : base(initialData)
        {
        }
    }
}
