using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo
{
    /// <summary>
    /// This class provides level identifiers for the jumps and in/out boolean expressions
    /// The default max depth of brackets can be 14 (defined by "MAX_BRACKET_DEPTH") and 
    /// the default values starts from 1 hence it is defined as a constant and used across all 
    /// levels by the logic that consumes it
    /// </summary>
    internal class LevelInfo
    {
        private const int MAX_BRACKET_DEPTH = 14;
        private const UInt32 DEFAULT_VALUE = 1;

        private List<UInt32> m_LevelIdentifiers;
        private IList<UInt32> m_MinLevelCount;
        private IList<UInt32> m_MaxLevelCount;
        /// <summary>
        /// keeps the track of levels used actively
        /// </summary>
        private int m_LevelsInUse;
        #region constructors

        public LevelInfo()
        {
            Reset();
        }

        #endregion

        #region public properties

        /// <summary>
        /// returns the maximum bracket depth supported
        /// </summary>
        public int MaxBracketDepth
        {
            get
            {
                return MAX_BRACKET_DEPTH;
            }
        }

        /// <summary>
        /// returns the maximum levels used currently
        /// </summary>
        public int LevelsInUse
        {
            get
            {
                return m_LevelsInUse;
            }
        }

        #endregion

        #region all public methods

        /// <summary>
        /// increments the levels used counter 
        /// </summary>
        public void IncrementLevelsUsed()
        {
            m_LevelsInUse++;
            ResizeListBasedOnLevelsUsed(m_LevelIdentifiers);
            ResizeListBasedOnLevelsUsed(m_MinLevelCount);
            ResizeListBasedOnLevelsUsed(m_MaxLevelCount);
        }

        /// <summary>
        /// decrements the levels used counter 
        /// </summary>
        public void DecrementLevelsUsed()
        {
            if (0 < m_LevelsInUse)
            {
                // Lists are never shrunk here, so re-entering a depth reuses whatever identifier
                // was left there. The guard keeps the count from going below 0, which would break
                // indexing.
                m_LevelsInUse--;
            }
        }

        /// <summary>
        /// increments the level counter at given level.
        /// for e.g if called with 2, it increments the 3rd element which denotes level 2
        /// </summary>
        /// <param name="level"></param>
        public void IncrementLevelCounter(int level)
        {
            // Out-of-range levels are ignored rather than thrown on.
            if (level >= 0 && level < m_LevelIdentifiers.Count && level < m_MaxLevelCount.Count)
            {
                m_LevelIdentifiers[level]++;
                // Keeps the maximum in step so RestoreMaximumLevelCounter can continue after the
                // highest value handed out.
                if (m_MaxLevelCount[level] < m_LevelIdentifiers[level])
                {
                    m_MaxLevelCount[level] = m_LevelIdentifiers[level];
                }
                if (level == 0)
                {
                    // A new top-level number restarts all deeper identifiers at 1, e.g. "1.3"
                    // becomes "2.1"; the recorded maximums are kept.
                    ResetSubLevels(ref m_LevelIdentifiers, 1);
                }
            }
        }

        /// <summary>
        /// resets the level info maintained by this class
        /// </summary>
        public void Reset()
        {
            m_LevelsInUse = 0;
            // The depth constant is only the initial capacity; the lists grow beyond it if nesting
            // goes deeper.
            m_LevelIdentifiers = new List<uint>(MAX_BRACKET_DEPTH);
            m_MinLevelCount = new List<uint>(MAX_BRACKET_DEPTH);
            m_MaxLevelCount = new List<uint>(MAX_BRACKET_DEPTH);

            //add at the index 0
            m_LevelIdentifiers.Add(DEFAULT_VALUE);
            // Element 0 must exist before any level query, since the string and restore methods
            // index it directly.
            m_MaxLevelCount.Add(DEFAULT_VALUE);
            m_MinLevelCount.Add(DEFAULT_VALUE);
        }


        /// <summary>
        /// Resets sub-levels from startIndex to end of the array.
        /// Starting level should be 1 instead of 0 because level 0
        /// is handled by the caller.
        /// </summary>
        /// <param name="array">The array to Reset</param>
        /// <param name="startIndex">The starting index to reset from</param>
        public void ResetSubLevels(ref List<uint> array, int startIndex)
        {
            // Index 0 is excluded; a start at or past the end changes nothing.
            if(startIndex >= 1 && startIndex < array.Count)
            {
                for (int count = startIndex; count < array.Count; count++)
                {
                    array[count] = DEFAULT_VALUE;
                }
            }            
        }

        /// <summary>
        /// resets the identifier for current level to minimum value possible at current level
        /// </summary>
        public void RestoreMinimumLevelCounter()
        {
            // This is the identifier used at current level
            m_LevelIdentifiers[m_LevelsInUse] = (uint)m_MinLevelCount[m_LevelsInUse];
        }

        /// <summary>
        /// resets the identifier for current level to maximum value possible at current level
        /// </summary>
        public void RestoreMaximumLevelCounter()
        {
            // Relies on IncrementLevelsUsed having already grown the lists to index m_LevelsInUse.
            UInt32 maxLevelValue = m_MaxLevelCount[m_LevelsInUse];
            // This is the identifier used at current level
            m_LevelIdentifiers[m_LevelsInUse] = maxLevelValue + 1;
            m_MaxLevelCount[m_LevelsInUse] = maxLevelValue + 1;
        }

        /// <summary>
        /// returns the current level string e.g like 1 or 1.2 or etc.
        /// </summary>
        /// <returns></returns>
        public string GetLevelString()
        {
            string levels = string.Empty;
            if (0 == m_LevelsInUse)
            {
                // default case where only one level is in use
                // This is the identifier used at any given level
                levels = GetNormalizedLevelIdentifier(m_LevelIdentifiers[0]);
            }
            else
            {
                // With identifiers [1, 2, 3] and m_LevelsInUse 2 this yields "1.2.3"; no trailing
                // dot follows the last level.
                for (int index = 0; (index <= m_LevelsInUse) && (index < m_LevelIdentifiers.Count); index++)
                {
                    // This is the identifier used at any given level
                    levels = string.Format("{0}{1}", levels, GetNormalizedLevelIdentifier(m_LevelIdentifiers[index]));
                    if (index < m_LevelsInUse)
                        levels = string.Format("{0}.", levels);
                    
                }
            }
            return levels;
        }

        /// <summary>
        /// returns the normalized identifier string for a given level.
        /// For e.g value like "0" (an element of array corresponding to level is set to 0) is normalized to be returned as "1"
        /// </summary>
        /// <param name="levelIdentifier"></param>
        /// <returns></returns>
        private static string GetNormalizedLevelIdentifier(UInt32 levelIdentifier)
        {
            string result = "1";
            // Zero and the default both render as "1", so a label never contains a 0 part.
            if (0 <  levelIdentifier)
                result = string.Format("{0}", levelIdentifier);

            return result;
        }

        /// <summary>
        /// this private method resizes the levels list based on the max level used
        /// Whenever IncrementLevelsUsed is called it is called as m_LevelsInUse will tell 
        /// us to increment and reuse the element at previous array index
        /// </summary>
        /// <param name="list"></param>
        private void ResizeListBasedOnLevelsUsed(ICollection<uint> list)
        {
            // Adds at most one element; because m_LevelsInUse rises by one per call, each list
            // stays exactly m_LevelsInUse + 1 long at its deepest point.
            if (m_LevelsInUse >= list.Count)
            {
                list.Add(DEFAULT_VALUE);
            }
        }

        #endregion
    }
}
