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
        // Members the callers name that this copy lacked.
        Valid = 4,
    }
}
