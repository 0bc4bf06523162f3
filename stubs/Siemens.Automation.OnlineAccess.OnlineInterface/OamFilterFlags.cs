// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface enum OamFilterFlags, as the PLC languages name it:
// how blocks are read from or written to a classic controller.
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    [Flags]
    public enum OamFilterFlags
    {
        Standard = 0,
        BlocksOnly = 1 << 0,
        IncludeCachedAttributes = 1 << 1,
        IncludeReadProtectedBlocks = 1 << 2,
        NoNotification = 1 << 3,
        ReplaceExistent = 1 << 4,
        AssumeUnloadable = 1 << 5,
        OAM_ONLY_PG = 1 << 6,
        OFF_DOWNLOADABLE = 1 << 7,
        OFF_USE_ULONG_LENGTH = 1 << 8
    }
}
