namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System;

    /// <summary>
    /// The header for classic code blocks. Interface for blockheader class.
    /// </summary>
    public interface IClassicBlockHeader
    {
        /// <summary>
        /// Corresponds to VersionBlock.BlockType_Value
        /// </summary>
        BlockClass Type { get; }
        /// <summary>
        /// Corresponds to VersionBlock.BlockNumber
        /// </summary>
        int Number { get; }
        /// <summary>
        /// Programming language recorded in the classic header.
        /// </summary>
        ProgrammingLanguage Language { get; }
        /// <summary>
        /// Corresponds to low 5 bit of "VersionBlock.BlockBitAttributes"
        /// </summary>
        byte BitAttributes { get; }
        /// <summary>
        /// System revision number from the classic header.
        /// </summary>
        byte SystemRevisionnumber { get; }
        /// <summary>
        /// Corresponds to VersionBlock.PropertyBlockLength
        /// </summary>
        UInt16 LddLength { get; }
        /// <summary>
        /// Time of the last change to the block.
        /// </summary>
        DateTime LastModified { get; }
        /// <summary>
        /// Time of the last change to the block interface only.
        /// </summary>
        DateTime LastModifiedInterface { get; }
        /// <summary>
        /// The password is held as an int.
        /// </summary>
        int Password { get; }
        /// <summary>
        /// Header strings are raw bytes; no encoding is set here.
        /// </summary>
        Byte[] HeaderAuthor { get; }
        Byte[] HeaderFamily { get; }
        Byte[] HeaderName { get; }
        /// <summary>
        /// Unlike the other header fields, the version is already a string.
        /// </summary>
        String HeaderVersion { get; }
    }
}
