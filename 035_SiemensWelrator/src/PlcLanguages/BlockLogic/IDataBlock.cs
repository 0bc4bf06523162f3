namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A data block (global or instance DB).
    /// </summary>
    public interface IDataBlock : IBlock
    {
        DatablockTypeStructure DatablockType { get; }

        IIECPLObject SourceObject { get; }

        VelvoTroLibraryInfo SourceLibraryInfo { get; }

        bool IsIDB { get; }

        Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology Technology { get; }
    }
}
