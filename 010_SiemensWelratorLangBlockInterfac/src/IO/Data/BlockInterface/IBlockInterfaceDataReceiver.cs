namespace Siemens.Welrator.Lang.BlockInterface.IO.Data.BlockInterface
{
    /// <summary>
    /// Takes the interface data of the entities the block interface data collector gathers, each once (by its type name).
    /// </summary>
    public interface IBlockInterfaceDataReceiver
    {
        bool ContainsEntity(string typeName);

        void AddData(string typeName, EntityData entityData);
    }
}
