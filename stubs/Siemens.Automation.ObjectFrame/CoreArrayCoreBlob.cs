// Stands in for the host framework's object frame: an array of binary blobs as an attribute value.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayCoreBlob : CoreValueArray<CoreBlob>
    {
        public CoreArrayCoreBlob()
            : base(null)
        {
        }
    }
}
