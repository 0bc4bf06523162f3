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

        /// <summary>An empty array with room for the count of numbers (it still grows as they are added).</summary>
        public CoreArrayInt32(int capacity)
            : base(null)
        {
        }

        public CoreArrayInt32(int[] initialData)
            : base(initialData)
        {
        }
    }
}
