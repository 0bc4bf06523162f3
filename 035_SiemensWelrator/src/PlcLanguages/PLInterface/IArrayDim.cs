/*
 * Describes array dimensions as a chain: each element carries integer bounds, optional
 * symbolic-constant texts for those bounds, and a Next link to the following dimension.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    [PublicUse]
    public interface IArrayDim
    {
        bool DynamicBoundary { get; }

        int Begin { get; }

        string BeginSymbolicConstantString { get; }

        int End { get; }

        string EndSymbolicConstantString { get; }

        IArrayDim Next { get; }

        [Browsable(false)]
        ushort Count { get; }

        /// <summary>
        /// The indexer is exposed as ItemOf to languages that use named indexers, and it and Count
        /// are hidden from property grids.
        /// </summary>
        [Browsable(false)]
        [IndexerName("ItemOf")]
        [SuppressMessage("Microsoft.Naming", "CA2111:PointersShouldNotBeVisible", Justification="Standard Language Decision")] 
        ShortPair this[int i] { get; }
    }
}
