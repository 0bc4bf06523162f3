using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Elements of a block interface that can be shown or filtered by a member view.</summary>
    [Flags]
    [PublicUse]
    public enum ViewElements : uint
    {
        /// <summary>No elements.</summary>
        None = 0,

        /// <summary>All structural elements.</summary>
        AllStructuralElements = 1023,

        /// <summary>Structural elements.</summary>
        StructuralElements = 1014,

        /// <summary>Elements used by the editor.</summary>
        EditorElements = 74749,

        /// <summary>Data elements.</summary>
        DataElements = 1023,

        /// <summary>All elements.</summary>
        AllElements = 5119,

        /// <summary>All elements except the sections.</summary>
        AllButSections = 1022,

        /// <summary>Section members.</summary>
        SectionMembers = 1,

        /// <summary>Hidden members.</summary>
        HiddenMembers = 2,

        /// <summary>Overlay members.</summary>
        OverlayMembers = 4,

        /// <summary>External types.</summary>
        ExternalTypes = 8,

        /// <summary>All base members.</summary>
        AllBaseMembers = 16,

        /// <summary>The base.</summary>
        TheBase = 32,

        /// <summary>All sections.</summary>
        AllSections = 960,

        /// <summary>Parameter sections.</summary>
        ParameterSections = 64,

        /// <summary>Static section.</summary>
        StaticSection = 128,

        /// <summary>Temp section.</summary>
        TempSection = 256,

        /// <summary>Constant section.</summary>
        ConstantSection = 512,

        /// <summary>Call parameter elements.</summary>
        CallParameterElements = 2130,

        /// <summary>Call parameter flag.</summary>
        CallParameterFlag = 2048,

        /// <summary>String characters.</summary>
        StringChars = 4096,

        /// <summary>Editor view filter.</summary>
        EditorViewFilter = 8192,

        /// <summary>Know-how protection is active.</summary>
        KnowHowProtectionActive = 16384,

        /// <summary>Read only.</summary>
        ReadOnly = 32768,

        /// <summary>Resolve 'this'.</summary>
        ResolveThis = 65536,
        Value = 0x20000,
        Const = 0x40000,
        Plus = 0x80000,
        UDA = 0x100000,
        Types = 0x200000,
        IBF = 0x400000,
        Members = 0x800000,
        ShowBase = 0x1000000,
        All = 0xFFFFFFFF,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Array = 1024,
        Misc = 33554432,
        PlcBlockInterface = 67108864,
        StartValues = 134217728,
        Structure = 268435456,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AllDynamic = 0x20000000,
        HideInOutOfInstanceDB = 0x40000000,
        EditMode = 0x80000000,
        Editable = 3,
        Writeable = 5,
        DisableContextValidation = 6,
        Default = 7,
        MemberName = 9,
        AllWithoutFlatDereference = 10,
        Positions = 11,
        LocalDirectMembers = 12,
        InOut = 13,
        InOut0 = 14,
        Output0 = 15,
        Return = 17,
        Input = 18,
        Input0 = 19,
        Output = 20,
        Full = 21,
    }
}
