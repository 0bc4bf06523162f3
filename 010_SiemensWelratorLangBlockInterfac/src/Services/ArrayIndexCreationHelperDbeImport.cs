/*
 * Converts a flat element position of a fixed-size array member into its per-dimension index
 * values. The first request for a member builds every index tuple in row-major order, with the
 * last dimension varying fastest, and caches the whole list per member. Later requests read from
 * that cache. For bounds [1..2, 0..1] the tuples are (1,0), (1,1), (2,0) and (2,1), so relative
 * index 2 yields [2,0].
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
    public class ArrayIndexCreationHelperDbeImport
    {
        /// <summary>
        /// Working list that CreateIndex appends to; ConstructIndex points it at the list of the
        /// member currently being served.
        /// </summary>
        List<List<int>> m_DimProcessed = new List<List<int>>();
        private readonly Dictionary<IMember, List<List<int>>> m_Cache = new Dictionary<IMember, List<List<int>>>();

        internal int[] ConstructIndex(int relativeIndex, IMember member)
        {
            var curDims = member.TypeData.ArrayDimensions;
            // A null dimension list or any dynamic dimension gives no fixed element set, so null
            // is returned and nothing is cached.
            if (curDims == null || curDims.Any(dim => dim.IsDynamic))
            {
                return null;
            }

            // TryGetValue overwrites m_DimProcessed even on a miss, so the field must be
            // reassigned before it is rebuilt.
            if (m_Cache.TryGetValue(member, out m_DimProcessed))
            {
                if (relativeIndex < 0 || relativeIndex >= m_DimProcessed.Count)
                {
                    return null;
                }
                return m_DimProcessed[relativeIndex].ToArray();
            }

            m_DimProcessed = new List<List<int>>(); // note: Do not clear(), the list is used in Cache. Next time would clear cache table as well
            const int curDimIndex = 0; // start with first dimension
            CreateIndex(curDims, new Stack<int>(), curDimIndex);
            m_Cache.Add(member, m_DimProcessed);
            // When a lower bound exceeds its upper bound, no tuples are produced, so every index
            // is out of range and null is returned.
            if (relativeIndex < 0 || relativeIndex >= m_DimProcessed.Count)
            {
                return null;
            }
            return m_DimProcessed[relativeIndex].ToArray();
        }

        private void CreateIndex(IDimension[] dim, Stack<int> processingIndex, int dimIndexToProcess)
        {
            IDimension curDim = dim[dimIndexToProcess];

            // The idx >= LowerBound check stops the loop if idx++ wraps past int.MaxValue.
            for (int idx = curDim.LowerBound; idx <= curDim.UpperBound && idx >= curDim.LowerBound; idx++)
            {
                processingIndex.Push(idx);

                if (dim.Length == dimIndexToProcess + 1)
                {
                    var curIndex = new List<int>();
                    m_DimProcessed.Add(curIndex);
                    // Stack enumeration yields the deepest dimension first, so inserting each
                    // value at the front restores the first-dimension-first order.
                    foreach (int i in processingIndex)
                    {
                        curIndex.Insert(0, i);
                    }
                }
                else
                {
                    CreateIndex(dim, processingIndex, dimIndexToProcess + 1);
                }
                // Popping after each value leaves the stack as it was on entry, so a sibling value
                // can be pushed next.
                processingIndex.Pop();
            }
        }
    }
}
