namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents flag when a block is system or standard type.
    /// </summary>
    public enum BlockOrigin
    {
        /// <summary>
        /// There is no valid origin of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// States that this block was created by some user.
        /// </summary>
        User = 1,

        /// <summary>
        /// States that this block was created by the system environment..
        /// </summary>
        System = 2,

        /// <summary>
        /// States that this block was created in a library context.
        /// </summary>
        Library = 3,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BE7_REUCK = 4,
        BlockLibraries = 5,
        Classic = 6,
        Coded = 7,
        CodedLibraryBlock = 8,
        CodedSystemBlock = 9,
        CompanionStandardLibrary = 10,
        CompilerGenerated = 11,
        CoreBlocksLibrary = 12,
        EngineeringTool = 13,
        Ensemble = 14,
        ExternalLibrary = 15,
        ExternalUser = 16,
        FCompiler = 17,
        FSystemDatablock = 18,
        Fchn = 19,
        Generated = 20,
        Generation = 21,
        Global = 22,
        ImportedOMS = 23,
        IntegratedLibrary = 24,
        Internal = 25,
        KCompiler = 26,
        Kit = 27,
        LIB = 28,
        LIBRARY_BLOCK = 29,
        Lib = 30,
        LibUnspecific = 31,
        LibraryElementForeign = 32,
        LibraryType = 33,
        Library_0 = 34,
        Local = 35,
        MANUFACTURER = 36,
        Manual = 37,
        Manufacturer = 38,
        MigratedSoftware = 39,
        None = 40,
        NotFromBlockLibrary = 41,
        OB = 42,
        OSBlock = 43,
        OmsObject = 44,
        OpcUa = 45,
        Original = 46,
        Owned = 47,
        PLCOpenLibrary = 48,
        Pic = 49,
        Plain = 50,
        PreCompiledLibrary = 51,
        Project = 52,
        Referenced = 53,
        SW = 54,
        SYSTEM = System,
        Safety = 55,
        SafetySystem = 56,
        SafetySystemLibrary = 57,
        SafeyLib = 58,
        Siemens = 59,
        SiemensFblockLibrary = 60,
        SiemensStandardLibrary = 61,
        Sourcecode = 62,
        Standard = 63,
        StandardLibrary = 64,
        StandardLibraryCode = 65,
        SystemBlock = 66,
        SystemDriver = 67,
        SystemFile = 68,
        SystemUser = 69,
        Technology = 70,
        TemplatePrograming = 71,
        TemporaryFrequencyConverted = 72,
        Tia = 73,
        USER = User,
        USER_CODE = 74,
        UserBlock = User,
        UserCodeBlock = 76,
        UserCreatedBlock = 77,
        UserDefinedBlock = 78,
        UserDefinedStep7 = 79,
        UserImport = 80,
        UserProgram = 81,
        V5ImageFile = 82,
        VendorLibrary = 83,
        WithoutProgramPackage = 84,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FromLibrary = 85,
        KNOW_HOW_PROTECTED = 86,
        LIBRARY = Library,
        LOCAL = Local,
        SystemLibrary = 87,
        SystemToolAutomation = 88,
    }
}
