// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic.PEArray: a growing array.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEArray<T> : List<T>
    {
        public PEArray()
        {
        }

        /// <summary>An empty array with room for that many items.</summary>
        public PEArray(int capacity) : base(capacity)
        {
        }
    }
}
