using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Enumeration of folders which can exist in a unit.
    /// </summary>
    [PublicUse]
    public enum SplFolder : byte
    {
        /// <summary>
        /// Represents program block folder.
        /// </summary>
        ProgramBlocks,

        /// <summary>
        /// Represents data type folder.
        /// </summary>
        DataTypes,

        /// <summary>
        /// Represents technological object folder.
        /// </summary>
        TechnologicalObjects,

        /// <summary>
        /// Represents unit folder.
        /// </summary>
        Units,

       /// <summary>
       /// Represents system ressources folder which holds folders and block reference.
       /// </summary>
        SystemResources,

        /// <summary>
        /// Represents system lib blocks folder.
        /// </summary>
        SystemLibraryBlocks,

        /// <summary>
        /// Represents pre-defined data types folder.
        /// </summary>
        SystemResourcesDatatypes,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Block = 7,
        Blocks = 8,
        GraphicsIcons = 9,
        ProgramResources = 10,
        SafetyCompilerBlocksFolder = 11,
        Sources = 12,
        System = 13,
        SystemBlocks = 14,
        SystemBlocksFolder = 15,
        SystemDatatypes = 16,
        Types = 17,
        UnitSources = 18,
        PlcDataTypes = 19,

    }
}
