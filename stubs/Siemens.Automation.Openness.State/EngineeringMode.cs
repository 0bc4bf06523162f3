// Stand-in for the host framework: Siemens.Automation.Openness.State enum EngineeringMode, the modes the engineering
// state of a working context can be in (import, export, round trip through the open interface ...).
using System;

namespace Siemens.Automation.Openness.State
{
    [Flags]
    public enum EngineeringMode
    {
        None = 0,
        Import = 0x1,
        Export = 0x2,
        RoundTrip = 0x4,
        ExternalSourceSync = 0x8,
        Silent = 0x10,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Failsafe = 32,
    }
}
