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
        SystemResourcesDatatypes

    }
}
