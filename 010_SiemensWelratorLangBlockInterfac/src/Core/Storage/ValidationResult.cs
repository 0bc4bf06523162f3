using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Bit flags where several results can combine; OK (0) means no bit is set. OutOfDate = 2,
    /// RecursionError = 4, MasterRenamedOnly = 8, UnitAccessError = 16.
    /// </summary>
    [Flags]
    internal enum ValidationResult : byte
    {
        OK = 0,
        MasterRenamedOnly = 1 << 3,
        OutOfDate = 1 << 1,
        RecursionError = 1 << 2,
        UnitAccessError = 1 << 4,
        // Members the callers name that this copy lacked.
        Ok = OK,
        UpToDate = 1,
        // Members the callers name that this copy lacked.
        Latest = 32,
        Compatible = 64,
    }
}
