// Stand-in for the host framework: Siemens.Automation.DomainServices enum OnlineConnectionModes, the modes an online
// connection to a device is asked for: reading, writing, both, as a legitimated user, online, or with a new connection
// forced. The names without a mode of their own (None, NoConnectionMode, Null, Default) ask for none.
using System;

namespace Siemens.Automation.DomainServices
{
    [Flags]
    public enum OnlineConnectionModes
    {
        None = 0,
        NoConnectionMode = None,
        Null = None,
        Default = None,
        Read = 0x01,
        Write = 0x02,
        ReadWrite = Read | Write,
        Online = 0x04,
        Legitimate = 0x08,
        ForceReconnect = 0x10,
    }
}
