// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamBlockReadFlags, as the PLC languages name it: what reading a block from a device reads.
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    [Flags]
    public enum OamBlockReadFlags
    {
        None = 0,
        Autosave = 1 << 0,
        BRF_HEADERONLY = 1 << 1,
        BRF_UPLOAD = 1 << 2,
        GT_RETAIN_PROGRAM = 1 << 3,
        HeaderOnly = 1 << 4,
        NoHeader = 1 << 5,
        OAM_READ_HEADER = 1 << 6,
        ResolveExtendedConnections = 1 << 7,
        StructView = 1 << 8,
    }
}
