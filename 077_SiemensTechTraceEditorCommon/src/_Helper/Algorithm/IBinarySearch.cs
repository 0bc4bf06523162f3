namespace Siemens.TechTrace.Editor.Common._Helper.Algorithm
{
    /// <summary>
    /// Interface definition for generic binary serach algorithm.
    /// </summary>
    interface IBinarySearch
    {
        /// <summary>
        /// Searches the specified array for a target value.
        /// </summary>
        /// <param name="lowerBound">Starting index of the search range</param>
        /// <param name="upperBound">Ending index of the search range</param>
        /// Lower and upper bounds must be evaluated in advance, the method doesn't check for array bounds.
        /// <returns>Result of the search</returns>
        BinarySearchResult<int> Search(int lowerBound, int upperBound);
    }
}
