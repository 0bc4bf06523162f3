// Stands in for the host framework's object frame: an array of texts as an attribute value.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreArrayString : CoreValueArray<string>
    {
        public CoreArrayString()
            : base(null)
        {
        }

        public CoreArrayString(string[] initialData)
            : base(initialData)
        {
        }
    }
}
