using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// The block slot pointer of the PLC languages (implemented by BlockSlotLayout).
    /// </summary>
    public interface IBlockSlotPointer
    {
        int VolatileSlotNumber { get; }

        int ClassicSlotNumber { get; }

        int RetainSlotNumber { get; }

        int VolatileAreaSize { get; }

        int GetAreaSize(ParameterArea area);

        int ClassicAreaSize { get; }

        int RetainAreaSize { get; }
    }
}
