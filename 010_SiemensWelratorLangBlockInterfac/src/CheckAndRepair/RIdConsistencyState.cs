using System;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// A flags enum: both bits can be set at once, for example 3 means both the block size and the
    /// TCom size are invalid.
    /// </summary>
    [Flags]
    internal enum ExternalBlockSizeState
    {
        Ok = 0,
        Valid = Ok,
        InvalidBlockSize = 1 << 0,
        InvalidTComSize = 1 << 1
    }

    /// <summary>
    /// Defines possible states of RId consistency check results.
    /// </summary>
    internal enum RIdConsistencyState
    {
        /// <summary>
        /// Ok must stay first because it is the enum's default (zero) value.
        /// </summary>
        Ok,
        MissingSlots,
        InvalidSlots,
        DuplicatedRIds,
    }
}
