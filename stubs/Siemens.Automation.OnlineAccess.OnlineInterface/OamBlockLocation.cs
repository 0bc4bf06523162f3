// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface enum OamBlockLocation, as the PLC languages name it:
// where a classic controller keeps a block.
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    [Flags]
    public enum OamBlockLocation
    {
        Ram = 1 << 0,
        Ex = 1 << 1,
        OamBLS = 1 << 2,
        OnDevice = Ram | Ex,
        All = Ram | Ex | OamBLS,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        OamBLS7RAM = 8,
    }
}
