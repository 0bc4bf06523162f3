using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    ///   This enum allows specifying selected properties of a given member with the
    ///   GetErrors() or IsChangeable() methods.
    /// </summary>
    //-- InterfaceStatus: OPFI 1
    [Flags]
    [PublicUse]
    public enum MemberProperty : uint
    {
        // ---- Selectors
        None = 0b_0,
        /// <summary>
        /// Covers bits 0 to 17 except bit 14, so ArrayBulkValue is not selected by AllProperties;
        /// value 0x3BFFF.
        /// </summary>
        AllProperties = 0b_11_1011_1111_1111_1111,
        /// <summary>
        /// Drops Offset (0x1000) and SnapshotValue (0x800), so 0x3BFFF becomes 0x3A7FF.
        /// </summary>
        AllChangableProperties = AllProperties & ~Offset & ~SnapshotValue,

        // ---- Member States
        Name                             = 0b_0_0000_0000_0000_0001,
        Type                             = 0b_0_0000_0000_0000_0010,
        /// <summary>
        /// Children takes bit 15, between ArrayBulkValue and HmiReadonly; bits 0 to 17 are all in
        /// use, so a new flag needs bit 18 or higher.
        /// </summary>
        Children                         = 0b_0_1000_0000_0000_0000,

        // ---- Member Properties.
        Remanence                        = 0b_0_0000_0000_0000_0100,
        Value                            = 0b_0_0000_0000_0000_1000,
        Comment                          = 0b_0_0000_0000_0001_0000,
        Accessibility                    = 0b_0_0000_0000_0010_0000,
        HmiVisible                       = 0b_0_0000_0000_0100_0000,
        HmiAccessible                    = 0b_0_0000_0000_1000_0000,
        SetPoint                         = 0b_0_0000_0001_0000_0000,
        S7_HiddenAssignment              = 0b_0_0000_0010_0000_0000,
        S7_PredefinedAssignment          = 0b_0_0000_0100_0000_0000,
        SnapshotValue                    = 0b_0_0000_1000_0000_0000,
        Offset                           = 0b_0_0001_0000_0000_0000,
        UDA                              = 0b_0_0010_0000_0000_0000,
        ArrayBulkValue                   = 0b_0_0100_0000_0000_0000,
        HmiReadonly                      = 0b_1_0000_0000_0000_0000,
        S7_ShowAssignmentIfParamsNotIdentical = 0b_10_0000_0000_0000_0000,
        AllAllowed = 0b_11_1111_1111_1111_1111,
    }
}
