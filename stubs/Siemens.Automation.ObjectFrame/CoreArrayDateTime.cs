// Stands in for the host framework's object frame: an array of points in time as an attribute value.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayDateTime : CoreValueArray<DateTime>
    {
        public CoreArrayDateTime()
            : base(null)
        {
        }

        /// <summary>An empty array made for the given number of elements.</summary>
        public CoreArrayDateTime(int capacity)
            : base(null)
        {
        }

        public CoreArrayDateTime(DateTime[] initialData)
            : base(initialData)
        {
        }
    }
}
