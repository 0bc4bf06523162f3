namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Kinds of folder in the fail-safe program tree; the values are explicit, so existing numbers
    /// must stay stable.
    /// </summary>
    public enum FailsafeProgramFolderType
    {
        /// <summary>
        /// Zero is the fallback when no folder kind is known.
        /// </summary>
        Unknown = 0,
        ProgramFolder = 1, // This is the root entry for a program of a CPU, forming the root of the fail-safe program tree.
        ProjectCommonFolder = 2, // This means 'common program units'
        SafetyCompilerBlocksFolder = 3,
        SafetyResourcesFolder = 4,
        SafetyIODataBlocksFolder = 5,
        SafetyCommDataBlocksFolder = 6,
        SafetyOpcDataBlocksFolder = 7,
        SystemBlocksFolder = 8,
        UserDataTypeFolder = 9,

        /// <summary>
        /// Added after the other folder kinds with its own explicit value, so the earlier numbers
        /// stay unchanged.
        /// </summary>
        ProgramUnitsFolder = 10,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Blocks = 11,
        Comm = 12,
        Common = 13,
        Compiler = 14,
        CpuSettings = 15,
        DataTypesUser = 16,
        F = 17,
        FProgram = 18,
        F_DyanmicCšmp = 19,
        F_SystemBlocks = 20,
        FailsafeBlocks = 21,
        FailsafeDataBlocks = 22,
        FailsafeDataTypes = 23,
        FailsafeFolder = 24,
        FailsafeResourceBlocks = 25,
        FailsafeRoutines = 26,
        FprogramSystemBlocks = 27,
        Io = 28,
        Master = 29,
        Opc = 30,
        Program = 31,
        ProgramBlocks = 32,
        RelatedBlocks = 33,
        RepresentativesOfOperatorControlBlocks = 34,
        Resources = 35,
        SafetyCommunicationDataBlks = 36,
        SafetyCompilerGeneratedBlocks = 37,
        SafetyHostSwUnit = 38,
        SafetyIODataBlks = 39,
        SafetyResourceBlks = 40,
        StandardSafety = 41,
        SystemBlocks = 42,
        SystemFolder = 43,
        SystemFolderStandardAfety = 44,
        SystemLibraryBlocksHost = 45,
        UnitProgramContainer = 46,
    }
}
