// Stands in for the host framework's object frame: an array of XML blobs as an attribute value.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayCoreXmlBlob : CoreValueArray<CoreXmlBlob>
    {
        public CoreArrayCoreXmlBlob()
            : base(null)
        {
        }

        /// <summary>An empty array made for the given number of elements.</summary>
        public CoreArrayCoreXmlBlob(int capacity)
            : base(null)
        {
        }
    }
}
