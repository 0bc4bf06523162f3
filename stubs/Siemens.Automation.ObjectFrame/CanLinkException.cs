// Stands in for the host framework's object frame: a link between two objects could not be made.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class CanLinkException : Exception
    {
        public CanLinkException(string message)
            : base(message)
        {
        }
    }
}
