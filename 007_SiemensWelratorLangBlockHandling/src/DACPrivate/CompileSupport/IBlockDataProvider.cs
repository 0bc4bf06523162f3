using System;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// IBlockDataProvider is an interface that provides information about a block of data.
    /// </summary>
    public interface IBlockDataProvider
    {
        /// <summary>
        /// Gets the fully qualified name of the block.
        /// </summary>
        string FullyQualifiedName { get; }

        /// <summary>
        /// Gets the number of the block.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Gets the language of the block.
        /// </summary>
        int Language { get; }

        /// <summary>
        /// Gets the structure signature of the block.
        /// </summary>
        ulong StructureSignature { get; }

        /// <summary>
        /// Gets the date when the structure of the block was last modified.
        /// </summary>
        DateTime StructureModified { get; }

        /// <summary>
        /// Gets the date when the OMSP type of the block was last modified.
        /// </summary>
        DateTime OmspTypeModified { get; }

        /// <summary>
        /// Gets the block class.
        /// </summary>
        int BlockClass { get; }

        /// <summary>
        /// Gets the download keys for the OMSP type info.
        /// </summary>
        string OmspTypeInfoDownloadKeys { get; }
    }
}
