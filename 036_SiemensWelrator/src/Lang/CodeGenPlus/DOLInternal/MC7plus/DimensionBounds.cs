namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The lower and upper bound of one array dimension, as written into the boundary information.
    /// </summary>
    public struct DimensionBounds
    {
        public int lower;

        public int upper;
    }
}
