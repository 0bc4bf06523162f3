using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides the specifics of a multi instance member's memory layout.</summary>
    [PublicUse]
    public interface IMultiFBLayout : IMultiinstanceOffsets, IBlockMemorySizes
    {
        /// <summary>Determines the offset of the runtime type container inside the slot (at its end).</summary>
        int TComOffset { get; }

        /// <summary>Determines the size of the runtime type container.</summary>
        int TComSize { get; }
    }
}
