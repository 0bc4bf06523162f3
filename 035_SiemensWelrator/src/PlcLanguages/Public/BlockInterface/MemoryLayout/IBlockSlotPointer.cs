namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// The block slot pointer of the PLC languages (implemented by BlockSlotLayout): its slot
    /// numbers and area sizes are those of the FB type's slot numbers.
    /// </summary>
    public interface IBlockSlotPointer : IFBTSlotNumbers
    {
    }
}
