using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Lookup option bits to use.
    /// </summary>
    [Flags]
    [PublicUse]
    public enum LookupOption
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Only lookup public and download allowed instruction blocks.
        /// Ignore internal blocks.
        /// </summary>
        OnlyInstancablePart = 0x01,

        /// <summary>
        /// Only lookup in Library.
        /// Lookup also in loaded libraries.
        /// </summary>
        OnlyLibrary = 0x02,

        /// <summary>
        /// Validate the plc library element.
        /// </summary>
        Validate = 0x04,

        /// <summary>
        /// Exact Version found or not found.
        /// </summary>
        ExactPartName = 0x08,

        /// <summary>
        /// Switch to current version.
        /// </summary>
        SwitchToCurrentVersion = 0x10,

        /// <summary>
        /// Lookup in safety context
        /// </summary>
        LookupInSafetyContext = 0x20,
        NotFoundIsError = 0x40,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AccessReadOnly = 65,
        AllowAutoUpdate = 66,
        // Options the lookups pass that no lookup test means (the library access tests OnlyLibrary and
        // SwitchToCurrentVersion): bits of their own.
        CacheOnlyMasterCopy2338 = 0x20000,
        CreateFB = 68,
        Default = 69,
        DoNotLoadFromLibrary = 70,
        Exact = 71,
        ForceProposalUsage = 72,
        IncludeProject = 73,
        KnowhowProtectIgnore = 74,
        LoadFromLibrary = 75,
        NotFoundIsNoError = 76,
        OnlyFailsafeProductFunctions = 77,
        PreferBlockVersionInLibrary = 0x40000,
        Released = 79,
        Retrieve = 0x10000,
        SubstituteIfNotFound = 81,
        SuppressLeadingZeroCheck = 0x80000,
        TIA_DbAttributes_Support = 0x200000,
        UsePreverifiedLibVersion = 0x100000,
        Internal = 128,
        Private = 256,
        IsEditable = 512,
        AddToObjectFrame = 1024,
        OnlyInUserLibrary = 2048,
        NoLoadPart = 4096,
        // The purposes a copy to the PLC is made for (an import, the make of a block in the editor, one that makes new blocks
        // rather than reusing those there), as the make names them.
        Import = 0x2000,
        IdeMakeBlock = 0x4000,
        DontReuseExistingBlocks = 0x8000,
    }
}
