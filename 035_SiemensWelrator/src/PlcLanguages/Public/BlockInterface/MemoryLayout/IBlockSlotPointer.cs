namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// The block slot pointer of the PLC languages (implemented by BlockSlotLayout).
    /// </summary>
    public interface IBlockSlotPointer
    {
    }
}
