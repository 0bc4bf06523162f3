using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
    /// <summary>
    /// Intersects or subtracts sets of block numbers by marking each number in a bool array of
    /// 65536 entries per set.
    /// </summary>
    internal class BlockRangesMerger : IBlockRangesMerger
    {
        #region Member Variables
        /// <summary>
        /// Replaced with a new list on each call, so results of earlier calls are not changed
        /// later.
        /// </summary>
        private List<BlockRange> m_ResultRanges;
        private IEnumerable<BlockRange> m_First;
        private IEnumerable<BlockRange> m_Second;
        private bool[] m_IntersectedList;
        private bool[] m_ExludedList;
        private bool[] m_FirstArray;
        private bool[] m_SecondArray;
        #endregion

        #region Constructor
        public BlockRangesMerger()
        {
            m_ResultRanges = new List<BlockRange>();
        }

        #endregion

        #region IBlockRangesMerger Interface Implementation

        /// <summary>
        /// Merges two <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s as an intersection (AND).
        /// <remarks>
        /// If either <see cref="first"/> or <see cref="second"/> is null an <see cref="ArgumentException"/>.
        /// </remarks>
        /// </summary>
        /// <param name="first">The first <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s.</param>
        /// <param name="second">The second <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s.</param>
        /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s of the result.</returns>
        public IEnumerable<BlockRange> Intersect(IEnumerable<BlockRange> first, IEnumerable<BlockRange> second)
        {
            m_First = first;
            m_Second = second;

            CheckInputs();
            ConvertLists();
            IntersectLists();
            CreateCombinedBlockRangesList(m_IntersectedList);
            return m_ResultRanges;
        }

        private void CheckInputs()
        {
            if (m_First == null)
            {
                throw new ArgumentException("m_First");
            }
            if (m_Second == null)
            {
                throw new ArgumentException("m_Second");
            }
        }

        private void ConvertLists()
        {
            m_FirstArray = NumberRangeToArray(m_First);
            m_SecondArray = NumberRangeToArray(m_Second);
        }

        /// <summary>
        /// Turns runs of true entries back into ranges. For instance, true at 2,3,4 and 7 yields
        /// 2-4 and 7-7.
        /// </summary>
        private void CreateCombinedBlockRangesList(bool[] blockRangeArray)
        {
            m_ResultRanges = new List<BlockRange>();
            var recordStarted = false;
            var start = -1;
            var stop = -1;
            for (var i = 0; i < blockRangeArray.Length; i++)
            {
                if (!recordStarted && blockRangeArray[i])
                {
                    start = i;
                    recordStarted = true;
                }
                else if (recordStarted && !blockRangeArray[i])
                {
                    stop = i - 1;
                    recordStarted = false;
                    var range = new BlockRange(start, stop);
                    m_ResultRanges.Add(range);
                }
            }
            // Closes a run that reaches the last index, 65535.
            if (recordStarted)
            {
                stop = blockRangeArray.Length-1;
                var range = new BlockRange(start, stop);
                m_ResultRanges.Add(range);
            }
        }

        /// <summary>
        /// Both arrays always have 65536 entries, so indexing the second by the first's length
        /// stays in range.
        /// </summary>
        private void IntersectLists()
        {
            m_IntersectedList = new bool[m_FirstArray.Length];
            for (var i = 0; i < m_FirstArray.Length; i++)
            {
                m_IntersectedList[i] = m_FirstArray[i] && m_SecondArray[i];
            }
        }

        private bool[] NumberRangeToArray(IEnumerable<BlockRange> ranges)
        {
            // The maximum number of a Failsafe block is 65535
            var blockRangeArray = new bool[65536];
            foreach (var range in ranges)
            {
                FillArray(blockRangeArray, range);
            }

            return blockRangeArray;
        }

        /// <summary>
        /// Bounds must lie in 0 to 65535, or the array access throws. A range whose lower bound
        /// exceeds its upper bound marks nothing.
        /// </summary>
        private void FillArray(bool[] blockRangeArray, BlockRange r)
        {
            for (var i = r.LowerBound; i <= r.UpperBound; i++)
            {
                blockRangeArray[i] = true;
            }
        }

        /// <summary>
        /// Excludes the ranges of the first <see cref="IEnumerable{T}"/> from the ranges of the second <see cref="IEnumerable{T}"/>.
        /// <remarks>
        /// If either <see cref="toExclude"/> or <see cref="excludeFrom"/> is null an <see cref="ArgumentException"/>.
        /// </remarks>
        /// </summary>
        /// <param name="toExclude">The <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s to exclude.</param>
        /// <param name="excludeFrom">The <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s to exclude from.</param>
        /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>s of the result.</returns>
        public IEnumerable<BlockRange> Exclude(IEnumerable<BlockRange> toExclude,
            IEnumerable<BlockRange> excludeFrom)
        {
            m_First = toExclude;
            m_Second = excludeFrom;

            CheckInputs();
            ConvertLists();
            ExcludeLists();
            CreateCombinedBlockRangesList(m_ExludedList);
            return m_ResultRanges;
        }

        /// <summary>
        /// Keeps the numbers present in excludeFrom but not in toExclude. For instance, excluding
        /// 3-4 from 1-5 gives 1-2 and 5-5.
        /// </summary>
        private void ExcludeLists()
        {
            m_ExludedList = new bool[m_FirstArray.Length];
            for (var i = 0; i < m_FirstArray.Length; i++)
            {
                m_ExludedList[i] = !m_FirstArray[i] && m_SecondArray[i];
            }
        }

        #endregion

    }
}
