namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    using System;

    /// <summary>
    /// The bit layout matches GlobalConstantChangeTypes, except that Address takes bit 6.
    /// </summary>
    [Flags]
    public enum TagChangeTypes
    {
        None = 0,
        Created = 1 << 0, // 0x0001
        Deleted = 1 << 1, // 0x0002

        Changed = 1 << 2, // 0x0004
        OtherAttribute = 1 << 3, // 0x0008

        Name = 1 << 4, // 0x0010
        Type = 1 << 5, // 0x0020
        Address = 1 << 6, // 0x0040
        /// <summary>
        /// For example, Changed|Name|Comment = 0x0004+0x0010+0x0080 = 0x0094.
        /// </summary>
        Comment = 1 << 7, // 0x0080

        ModifiedTime = 1 << 8,
        LoadRelevantModifiedTime = 1 << 9,

        TagTableName = 1 << 10,
        TagTable = 1 << 11,
        // Members the PLC languages name that this copy lacked (a bit of its own: the tag notifications test it as a flag).
        Unspecific = 1 << 12,
    }
}
