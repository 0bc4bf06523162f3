using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides access to the sizes of the remanent and non-remanent block area.</summary>
    [PublicUse]
    public interface IBlockMemorySizes
    {
        /// <summary>Determines the size of the RETAIN area.</summary>
        int RetainAreaSize { get; }

        /// <summary>Determines the size of the VOLATILE area.</summary>
        int VolatileAreaSize { get; }

        /// <summary>Determines the size of the CLASSIC area.</summary>
        int ClassicAreaSize { get; }

        /// <summary>Queries the size of the area if all members were put in the specified area.</summary>
        int GetAreaSize(ParameterArea area);

        /// <summary>Determines the offset of the start of the volatile realm (external, visible part of the data area).</summary>
        int VolatileRealmStartOfDataBitoffset { get; }
    }
}
