namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// One dimension of an array type: its lower and upper bound.
    /// </summary>
    public struct SplArrayDimension
    {
        public SplArrayDimension(int lowerBound, int upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public int LowerBound { get; }

        public int UpperBound { get; }
    }
}
