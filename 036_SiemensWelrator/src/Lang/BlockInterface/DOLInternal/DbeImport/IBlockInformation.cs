using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    /// <summary>
    /// Read-only description of one block as delivered by the syntax tree reader for import.
    /// </summary>
    public interface IBlockInformation
    {
        string Namespace { get; }

        string Name { get; }

        string BlockComment { get; }

        BlockClass BlockType { get; }

        IInterfaceSectionInformation[] Sections { get; }

        /// <summary>
        /// BlockSize and StandardBlockSize are separate values, one per layout.
        /// </summary>
        int BlockSize { get; }

        int StandardBlockSize { get; }

        int LStackSize { get; }

        IList<DocumentPragma> Pragmas { get; }

        ILibraryInformation LibraryInfo { get; }

        IList<RequiredBlock> Requires { get; }

        IList<BodyInitializer> BodyInitializers { get; }

        /// <summary>
        /// Networks is a lazy sequence, unlike the other collections, and may be enumerated more
        /// than once by callers.
        /// </summary>
        IEnumerable<INetworkInformation> Networks { get; }
    }
}
