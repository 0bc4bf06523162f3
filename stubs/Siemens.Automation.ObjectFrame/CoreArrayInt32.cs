// Stands in for the host framework's object frame: an array of 32-bit numbers as an attribute value.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayInt32 : CoreValueArray<int>
    {
        public CoreArrayInt32()
            : base(null)
        {
        }

        public CoreArrayInt32(int[] initialData)
            : base(initialData)
        {
        }
    }
}
