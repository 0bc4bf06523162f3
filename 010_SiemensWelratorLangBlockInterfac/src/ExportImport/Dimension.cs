namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// Array dimension.
    /// </summary>
    internal struct Dimension
    {
        private readonly int m_LowerBound;
        private readonly int m_UpperBound;

        /// <summary>
        /// Initializes a new Dimension instance.
        /// </summary>
        /// <param name="lowerBound">Lower bound of the dimension.</param> 
        /// <param name="upperBound">Upper bound of the dimension.</param>
        /// <param name="elementLength">Length of a single element (multiply with number of elements to get total length of an array).</param>
        public Dimension(int lowerBound, int upperBound, int? elementLength)
        {
            m_LowerBound = lowerBound;
            m_UpperBound = upperBound;
            // Null when the element length is not known.
            this.ElementLength = elementLength;
        }

        /// <summary>
        /// Gets length of a single element.
        /// </summary>
        public int? ElementLength { get; }

        /// <summary>
        /// Gets array bounds in the 0..1 format.
        /// </summary>
        public string ArrayBoundsString
        {
            get
            {
                // Both bounds equal to int.MaxValue mark a dimension whose bounds are not fixed,
                // shown as "*".
                if (m_LowerBound == int.MaxValue && m_UpperBound == int.MaxValue)
                {
                    return "*";
                }

                // For example, bounds 0 and 9 give "0..9".
                return $"{this.m_LowerBound}..{this.m_UpperBound}";
            }
        }
    }
}
