using System;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Flags to define the reasons for member invalidation
    /// </summary>
    [Flags]
    internal enum UpdateKind : uint
    {
        #region Macro Flags

        /// <summary>
        /// This is used when a new struct is about to be attached over a part with a different id
        /// This forces re-render of all the ids
        /// </summary>
        NewVersion = Structure | 0x20,

        /// <summary>
        /// type changed or struct modified deeply internally
        /// </summary>
        Structure          = Name | 0x10,

        /// <summary>
        /// name or value or type changed
        /// </summary>
        Name               = Property | 0x08,

        /// <summary>
        /// only properties changed
        /// </summary>
        Property           = Offsets | 0x04,

        /// <summary>
        /// Each macro flag includes every weaker one. Value = 0x01, Offsets = 0x03, Property =
        /// 0x07, Name = 0x0F, Structure = 0x1F, NewVersion = 0x3F. So testing for Value also hits a
        /// Structure update.
        /// </summary>
        Offsets            = Value | 0x02,

        Value              = 0x01,
        #endregion

        #region local Flags

        /// <summary>
        /// Down: Struct and sub-Structs
        /// </summary>
        StructureLocal    = TempValue | 1 << 8,
        #endregion

        #region temp Flags
        // generally used for internally used intermediate invalidation

        TempValue           = TempProperty | 1 << 9, 
        /// <summary>
        /// TempProperty = 0x400, TempValue = 0x600, StructureLocal = 0x700. These temp and local
        /// bits lie outside the macro bits 0x01..0x3F.
        /// </summary>
        TempProperty        = 1 << 10,
        #endregion

        #region other flags

        /// <summary>
        /// The remaining flags are single bits from 0x800 to 0x20000 and are collected in
        /// OtherFlags.
        /// </summary>
        ExternalRenumbered  = 1 << 11,
        ExternalPotentialRenumbered = 1 << 12,
        ExternalMissing     = 1 << 13,
        MemberHasBeenDeleted = 1 << 14,
        UnitAccessError      = 1 << 15,
        ForceValueUpdate    = 1 << 16,
        ExternalModified    = 1 << 17,


        #endregion

        /// <summary>
        /// All other Flags
        /// </summary>
        OtherFlags = ExternalRenumbered | ExternalPotentialRenumbered | ExternalMissing 
        | MemberHasBeenDeleted | UnitAccessError | ForceValueUpdate | ExternalModified,

        /// <summary>
        /// None. <br />
        /// This means explicitly, that there is absolutely no reason for recalculation
        /// </summary>
        None = 0x00000000,
        // Members the PLC languages name that this copy lacked (values followed the last one;
        // those the updaters mask or combine take bits of their own above OtherFlags; Local,
        // only masked where its bits change nothing, keeps 3).
        Interface = 1 << 18,
        InternalIDModified = 1 << 19,
        Local = 3,
        OMSpType = 1 << 20,
        Unit = 1 << 21,
        VersionUnknown = 1 << 22,
    }
}
