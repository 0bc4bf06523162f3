// Stand-in for the host framework: Siemens.Automation.ObjectFrame.AttributeNotSupportedException, thrown where an object
// is asked for an attribute its type does not have.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class AttributeNotSupportedException : Exception
    {
        public AttributeNotSupportedException()
        {
        }

        public AttributeNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
