namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The boundary information, as its users build and read it.
    /// </summary>
    public class BoundaryInformation
    {
        /// <summary>The number of dimensions.</summary>
        public int dimensions;

        /// <summary>The bounds of each dimension.</summary>
        public DimensionBounds[] bounds;
    }
}
