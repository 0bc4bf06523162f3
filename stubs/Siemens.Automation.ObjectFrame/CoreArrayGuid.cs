// Stands in for the host framework's object frame: an array of GUIDs as an attribute value.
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
