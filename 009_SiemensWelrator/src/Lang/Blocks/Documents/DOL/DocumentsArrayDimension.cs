/*
 * Describes one array dimension by the lower and upper boundary objects passed to the constructor,
 * such as two DocumentsArrayBoundary instances built from display text.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Array dimension given by its lower and upper boundary.
    /// </summary>
    internal sealed class DocumentsArrayDimension : IDimension
    {
        public int LowerBound { get; }

        public int UpperBound { get; }

        /// <summary>
        /// Reports no dimension error whatever the small-array flag is.
        /// </summary>
        public DimensionError Check(bool smallArrayLimits)
        {
            return DimensionError.None;
        }

        public bool IsDynamic { get; }

        public IBoundary LowerBoundary { get; }

        public IBoundary UpperBoundary { get; }

        public DocumentsArrayDimension(IBoundary lower, IBoundary upper)
        {
            LowerBoundary = lower;
            UpperBoundary = upper;
        }
    }
}
