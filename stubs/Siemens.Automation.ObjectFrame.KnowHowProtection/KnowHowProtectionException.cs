// Stands in for the host framework's know-how protection: the exception it raises when a protected object's key can't
// be had (049's key generator throws it for a wrong or empty password).
using System;

namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public class KnowHowProtectionException : Exception
    {
        public KnowHowProtectionException(string message)
            : base(message)
        {
        }
    }
}
