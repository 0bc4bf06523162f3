using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Consistency
{
    /// <summary>
    /// All must equal the OR of every check, so update it when a flag is added.
    /// </summary>
    [Flags]
    public enum GlobalAccessConsistencyChecks
    {
        None = 0,
        ByteBool = 0x0001,
        Rid = 0x0002,
        AccessModifierBitSize = 0x0004,
        All = 0x0007,
        // Members the PLC languages name that this copy lacked (RidData, which gates the RID data check, is Rid;
        // MemberData, which gates the byte bool data check, is ByteBool, so All runs it).
        MemberData = ByteBool,
        RidData = Rid,
    }
}
