using System.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Provides the elements of a block for comparison.
    /// </summary>
    public interface IElementFactory
    {
        /// <summary>
        /// Gets the block.
        /// </summary>
        IBlock Block { get; }

        /// <summary>
        /// Returns the elements of the specified compile unit.
        /// </summary>
        IEnumerable GetElements(ICompileUnit compileUnit);
    }
}
