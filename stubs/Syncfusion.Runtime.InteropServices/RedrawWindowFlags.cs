// Stands in for the Syncfusion control library (no registry serves it): the RedrawWindow flags.
using System;

namespace Syncfusion.Runtime.InteropServices
{
    [Flags]
    public enum RedrawWindowFlags : uint
    {
        Invalidate = 0x0001,
        UpdateNow = 0x0100,
        Frame = 0x0400
    }
}
