// Stands in for the host framework's object frame: the flags of a generated attribute set's attribute
// (how the attribute is stored and refreshed), as the RSE settings name them.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Flags]
    public enum CoreAttribute
    {
        None = 0,
        Adapter = 1,
        EntityRefresh = 2,
        Synth = 4
    }
}
