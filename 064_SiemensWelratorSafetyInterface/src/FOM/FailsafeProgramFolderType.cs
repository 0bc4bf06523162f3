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
        ProgramUnitsFolder = 10
    }
}
