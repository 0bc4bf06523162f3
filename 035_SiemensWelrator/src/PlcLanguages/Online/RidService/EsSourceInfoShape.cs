#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Online.RidService
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Shape of the source information held in an ES.
    /// </summary>
    [PublicUse]
    public enum EsSourceInfoShape
    {
        ConstantsGlobal,

        PlcContent,

        TypeInstanceMapping,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AlignedShape = 3,
        Array = 4,
        CONTENTHEADER = 5,
        ContentInfo = 6,
        Default = 7,
        ESINFO_CONSTANTS = 8,
        ESINFO_CONTENT = 9,
        ESINFO_RELATION = 10,
        ES_Compile = 11,
        ES_ControllerSpecificTypeInfos = 12,
        GLOBALCONSTANTS = 13,
        Global = 14,
        GlobalConstantsGlobalProtectionLevel = 15,
        GlobalConstantsSystem = 16,
        GlobalConstantsUser = 17,
        Info = 18,
        NonAlignedShape = 19,
        OUView = 20,
        Pc = 21,
        PlcContentInfo = 22,
        ROOT = 23,
        Raw = 24,
        TYPEINSTANCEMAPPING = TypeInstanceMapping,
        Ti = 25,
        TypInstMapping = 26,
        TypeInst = 27,
        Vs = 28,
        fs_sti = 29,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CONSTANTSINFO = 30,
        ConstantGlobal = 31,
        Constants = 32,
        GlobalConstants = GLOBALCONSTANTS,
        NaviFileInfo = 33,
        ObjectMapping = 34,
        Other = 35,
        PLCCONTENTINFO = PlcContentInfo,
        PlcCanonicalSymbol = 36,
        PlcInfo = 37,
        ProgUnitGlobalConstants = 38,
        ProgUnitInstanceMapping = 39,
        ProgUnitPlcContent = 40,
        Program = 41,
        ProgramProperties = 42,
        ProjectRevisionInfo = 43,
        StorageInfo = 44,
        SwSourceInfoData = 45,
        ezSI_ConstantsGlobal = 46,
        ezSI_PlcContentInfo = 47,
        ezSI_TypeInstanceMapping = 48,
    }
}
