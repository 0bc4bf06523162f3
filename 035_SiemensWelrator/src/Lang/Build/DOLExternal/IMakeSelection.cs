using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Helper interface to support compilers.
    /// </summary>
    [PublicUse]
    public interface IMakeSelection : IMakeMode
    {
        /// <summary>
        /// Determines if the given block is in the selection.
        /// </summary>
        /// <param name="block">The block to check.</param>
        /// <returns>True if the blocks is in the selection.</returns>
        bool InSelection( ICoreObject block );

        /// <summary>
        /// Enumerates the selection.
        /// </summary>
        /// <returns>A list of selected Blocks(<see cref="IIECPLObject"/>) .</returns>
        IEnumerable<IIECPLObject> EnumerateSelection();

        /// <summary>
        /// Gets a list of objects which contains the original selection
        /// in the order in which they were selected.
        /// </summary>
        IList<ICoreObject> SelectedObjects { get; }

        /// <summary>
        /// Gets a list of the original selection, in the order they were
        /// selected. (Including all blocks which are referenced by this block).
        /// </summary>
        IList<ICoreObject> OriginalSelection { get; }
    }
}
