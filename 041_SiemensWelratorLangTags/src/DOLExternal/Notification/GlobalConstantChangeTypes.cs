namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    using System;

    /// <summary>
    /// Flags combine per constant. For example, a rename plus a new value gives Changed|Name|Value
    /// = 4+16+64 = 84.
    /// </summary>
    [Flags]
    public enum GlobalConstantChangeTypes
    {
        None = 0,
        Created = 1 << 0,
        Deleted = 1 << 1,

        /// <summary>
        /// Changed marks a general modification; the bits that follow name what changed.
        /// </summary>
        Changed = 1 << 2,
        OtherAttribute = 1 << 3,

        Name = 1 << 4,
        Type = 1 << 5,
        Value = 1 << 6,
        Comment = 1 << 7,

        ModifiedTime = 1 << 8,
        LoadRelevantModifiedTime = 1 << 9,

        TagTableName = 1 << 10,
        TagTable = 1 << 11,
        // Members the PLC languages name that this copy lacked, which the global constant notifications test as flags:
        // the creation and deletion above, and the fail-safe change on a bit of its own.
        Create = Created,
        Delete = Deleted,
        FailSafe = 0x1000,
    }
}
