namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IDataBlock : IBlock
    {
        /// <summary>The kind of the data block and the block (FB, UDT ...) it is derived from.</summary>
        DatablockTypeStructure DatablockType { get; }

        /// <summary>Whether the data block is an instance data block.</summary>
        bool IsIDB { get; }

        /// <summary>The block the data block is derived from (its FB or UDT); null for a global data block.</summary>
        IIECPLObject SourceObject { get; }

        /// <summary>The library information of the block the data block is derived from.</summary>
        VelvoTroLibraryInfo SourceLibraryInfo { get; }

        Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology Technology { get; set; }
    }
}
