// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface exception NotConnectedException: an
// online request on a connection that is not (or no longer) established.
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public class NotConnectedException : InvalidOperationException
    {
        public NotConnectedException()
        {
        }

        public NotConnectedException(string message)
            : base(message)
        {
        }
    }
}
