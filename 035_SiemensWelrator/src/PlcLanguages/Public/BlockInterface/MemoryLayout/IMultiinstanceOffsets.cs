using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides access to "sub-area" offsets inside a multi instance member's data structure.</summary>
    [PublicUse]
    public interface IMultiinstanceOffsets
    {
        /// <summary>Determines the offset of the start of the retain area.</summary>
        int StartOfRetainArea { get; }

        /// <summary>Determines the offset of the start of the non-retain area (VOLATILE area).</summary>
        int StartOfVolatileArea { get; }

        /// <summary>Determines the offset of the start of the non-retain area (CLASSIC area).</summary>
        int StartOfClassicArea { get; }

        /// <summary>Queries the offset of the start of the given area.</summary>
        int StartOfArea(ParameterArea area);
    }
}
