namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// A pair of numbers, e.g. the bounds (begin, end) of one array dimension.
    /// </summary>
    public struct ShortPair
    {
        public ShortPair(int first, int second)
        {
            First = first;
            Second = second;
        }

        public int First { get; }

        public int Second { get; }
    }
}
