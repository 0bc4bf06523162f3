using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    /// <summary>
    /// Flags; both size problems can be reported together as 0x3.
    /// </summary>
    [Flags]
    internal enum ExternalBlockSizeState
    {
        Ok = 0x0,
        InvalidBlockSize = 0x1,
        InvalidTComSize = 0x2,
        // The name the callers give the valid state (as in the check's own copy of the states).
        Valid = Ok,
    }
}
