using System;


namespace Siemens.TechTrace.Editor.Common._Helper.Algorithm
{
    /// <summary>
    ///   Generic binary search for a sorted array.
    /// </summary>
    /// 
    /// <remarks>
    ///   In general, a binary sort returns the item you are looking for. In this case,
    ///   I return a BinarySearchResult giving the index of either the item you are looking
    ///   for or the item before (leftIndex) and after (rightIndex) the item you were looking
    ///   for. The binary search will narrow the search range down to the point that left and
    ///   right indices are adjacent. From my perspective, this is better than giving the item
    ///   before or after, as I can decide in my code which direction to go if the index I want
    ///   is not found.
    /// </remarks>
    internal class BinarySearch : IBinarySearch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinarySearch"/> class.
        /// </summary>
        /// <param name="comparer">The comparer.</param>
        public BinarySearch(Func<int, int> comparer)
        {
            m_Comparer = comparer;
        }

        /// <summary>
        /// Searches the specified lower bound.
        /// </summary>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns>
        ///   The binary search result including the left, right, and exact index of the search.
        /// </returns>
        public BinarySearchResult<int> Search(int lowerBound, int upperBound)
        {
            // The recursive search can step one past either bound when nothing matches, so the
            // result is clamped back into the range below.
            var result = DoSearch(lowerBound, upperBound);

            // A left index below the lower bound means every probed item was too high; both
            // indices collapse onto the lower bound and the match flag is false.
            if (result.LeftIndex < lowerBound)
            {
                result = new BinarySearchResult<int>(lowerBound, lowerBound, false);
            }
            else if (result.RightIndex > upperBound)
            {
                // A right index above the upper bound means every probed item was too low; both
                // indices collapse onto the upper bound.
                result = new BinarySearchResult<int>(upperBound, upperBound, false);
            }

            return result;
        }

        /// <summary>
        ///   Generic binary search method that searches for the item in the indicated
        ///   sorted array that is less than or equal to the item and
        ///   closest to it.
        /// </summary>
        /// 
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <returns>
        ///   The binary search result including the left, right, and exact index of the search.
        /// </returns>
        private BinarySearchResult<int> DoSearch(int lowerBound, int upperBound)
        {
            // Once the range is empty the bounds have crossed, so upperBound is the last index
            // left of the target and lowerBound the first to its right. Example: searching 0..4
            // for a value between items 2 and 3 ends with left 2, right 3.
            if (lowerBound > upperBound)
            {
                return new BinarySearchResult<int>(upperBound, lowerBound, false);
            }

            // first, determine our middle
            var middle = (lowerBound + upperBound) / 2;

            // now see if the generic comparer returns that we are too high or too low
            var comparison = m_Comparer(middle);

            // The comparer gets an index and returns negative when the item there is above the
            // target, positive when below, zero on a match.
            if (comparison < 0)
            {
                // too high, search between lower bound and middle - 1
                return DoSearch(lowerBound, middle - 1);
            }

            if (comparison > 0)
            {
                // too low, search between middle + 1 and upper bound
                return DoSearch(middle + 1, upperBound);
            }

            // item is equal to the middle index - it is an exact match
            return new BinarySearchResult<int>(middle, middle, true);
        }

        private readonly Func<int, int> m_Comparer;
    }
}
