namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A data block (global or instance DB).
    /// </summary>
    public interface IDataBlock : IBlock
    {
        DatablockTypeStructure DatablockType { get; }

        /// <summary>Whether the data block is the instance data block of a function block.</summary>
        bool IsIDB { get; }

        /// <summary>The block or type the data block is an instance of.</summary>
        IIECPLObject SourceObject { get; }

        VelvoTroLibraryInfo SourceLibraryInfo { get; }

        Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology Technology { get; }
    }
}
