using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

using CommonIds = Siemens.Welrator.PlcLanguages.BlockLogic.ReservedUId;
using ICommonUIdProvider = Siemens.Welrator.PlcLanguages.BlockLogic.ICommonUIdProvider;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Hands out row identifiers from the closed interval [MinId, MaxId], skipping the reserved
    /// band [ReservedIdMin, ReservedIdMax] supplied by the common UId provider. Identifiers of
    /// deleted rows are kept in FreeIds and handed out again before new numbers are drawn.
    /// </summary>
    internal class VatIdManager
    {
        #region Internal properties
        /// <summary>
        /// Returned by GetNextFreeId when the interval is used up. It is int.MinValue, which lies
        /// below MinRange, so it can never be a valid identifier.
        /// </summary>
        internal static int OutOfRangeVal
        {
            get { return m_OutOfRangeVal; }
        }
        internal static int MinRange
        {
            get { return m_MinRange; }
        }
        internal static int MaxRange
        {
            get { return m_MaxRange; }
        }

		internal int ReservedIdMin
        {
            get { return m_ReservedIdMin; }
        }

		internal int ReservedIdMax
        {
            get { return m_ReservedIdMax; }
        }

		internal int MinId
        {
            get { return m_MinId; }
        }
 
		internal int MaxId
        {
            get { return m_MaxId; }
        }
 
		/// <summary>
		/// Counts the identifiers still available: the unused part of [m_NextFreeId, MaxId] without
		/// any reserved identifiers in it, plus the recycled ones. Example: next 10, max 100,
		/// reserved 50..59 gives 91 - 10 = 81. The long arithmetic keeps MaxId - m_NextFreeId + 1
		/// from overflowing when the interval spans almost the whole int range.
		/// </summary>
		internal long Capacity
        {
            get
            {
                long capacity;
                if (m_NextFreeId < ReservedIdMin && ReservedIdMax < MaxId) /*range in closed interval [Min, Max] includes ReservedIdsMin, ReservedIdsMax */
                {
                    capacity = (long)MaxId - m_NextFreeId + 1 - ((long)ReservedIdMax - ReservedIdMin + 1); 
                }
                else if (m_NextFreeId >= ReservedIdMin && m_NextFreeId <= ReservedIdMax && ReservedIdMax < MaxId)
                    /*range in closed interval [Min, Max] includes ReservedIdMax and m_NextFreeId is inside */
                {
                    // m_NextFreeId lies inside the reserved band, so only the numbers above
                    // ReservedIdMax remain.
                    capacity = (long)MaxId - ReservedIdMax;
                }
                else if (m_NextFreeId < ReservedIdMin && ReservedIdMax >= MaxId && ReservedIdMin <= MaxId)
                    /*range in closed interval [Min, Max] includes ReservedIdMin and chopped off Max at the End */
                {
                    // The reserved band reaches past MaxId, so only the numbers below
                    // ReservedIdMin remain.
                    capacity = (long)ReservedIdMin - m_NextFreeId;
                }
                else if (m_NextFreeId >= ReservedIdMin && ReservedIdMax >= MaxId) 
                {
                    /*range in closed interval [Min, Max] is completely included in ReservedId-Range*/
                    capacity = 0;
                }
                else
                {
                    // The reserved band lies entirely below m_NextFreeId or entirely above MaxId,
                    // so none of the remaining range is excluded.
                    capacity = (long)MaxId - m_NextFreeId + 1;
                }
                if (null != m_FreeIds)
                    capacity += m_FreeIds.Count;
                return capacity;                
            }
        }
		/// <summary>
		/// Read-only preview that does not consume anything. It reports the first number after the
		/// reserved band and does not look at FreeIds, so it can differ from the value
		/// GetNextFreeId would return.
		/// </summary>
		internal int NextFreeId
        {
            get
            {

                if (ReservedIdMin <= m_NextFreeId  && m_NextFreeId <= ReservedIdMax)
                { //free Id inside `reserved Ids;  so determine first free Number after  ReservedIdMax
                    int releasedFreeId = m_NextFreeId;
                    for (; ReservedIdMin <= releasedFreeId && releasedFreeId <= ReservedIdMax; releasedFreeId++)
                        ;
                    return releasedFreeId;
                }

                return m_NextFreeId;
            }
        }
        /// <summary>
        /// Consumes an identifier. Recycled identifiers are taken first, from the end of the list.
        /// Otherwise the counter skips the reserved band and is then incremented. Returns
        /// OutOfRangeVal when the counter has passed MaxId.
        /// </summary>
        internal int GetNextFreeId()
        {
            if (null != m_FreeIds)
            {
                if (0 < m_FreeIds.Count)
                {
                    int res = m_FreeIds[m_FreeIds.Count-1];
                    // Remove deletes the first equal element it finds, not necessarily the last
                    // one. If the list holds duplicates, a different copy is removed, but the
                    // value returned is the same.
                    m_FreeIds.Remove(res);
                    return res;
                    
                }
            }
            //skip reserved ids until we found a valid free one.
            while (ReservedIdMin <= m_NextFreeId && m_NextFreeId <= ReservedIdMax)
            {
                // The counter is moved past the reserved band for good. Later calls therefore
                // never see a reserved number.
                ++m_NextFreeId;
            }

            if (m_NextFreeId > MaxId)
            {
                return OutOfRangeVal;
            }

            return m_NextFreeId++;
        }
		/// <summary>
		/// True as soon as any identifier has been drawn or restored by SetInitialValues. The range
		/// setters refuse to change the range once this is true.
		/// </summary>
		internal bool IsAlreadyInUse
        {
            get
            {
                return !(this.MinId == m_NextFreeId);
            }
        }
		internal List<int> FreeIds
        {
          get { return m_FreeIds; }

        }
        #endregion;
        /// <summary>
        /// Placeholders only. The constructor overwrites m_MinId, and the reserved band defaults to
        /// a single value that is never a valid identifier.
        /// </summary>
        private int m_MinId = MinRange;
        private int m_MaxId = MaxRange;
        private int m_ReservedIdMin = -2147483648;
        private int m_ReservedIdMax = -2147483648;

        #region Constructor

        internal VatIdManager(ICommonUIdProvider commonUIdProvider)
        {
            m_CommonUIdProvider = commonUIdProvider;
            m_ReservedIdMin = m_CommonUIdProvider.GetReservedUId(CommonIds.LowerBound);
            m_ReservedIdMax = m_CommonUIdProvider.GetReservedUId(CommonIds.UpperBound);
            // Identifiers start directly above the reserved band. With the default range SetMinId
            // can move this start, but only before the first identifier is drawn.
            m_MinId = m_ReservedIdMax + 1;
            m_NextFreeId = m_MinId;
        }
        #endregion;
        #region internal funtions
        /// <summary>
        /// Allowed only before any identifier is drawn. It also resets the counter, and raises
        /// MaxId when needed so that MinId &lt;= MaxId still holds.
        /// </summary>
        internal bool SetMinId(int value)
        {
            if (value >= MinRange && value < MaxRange && !IsAlreadyInUse)
            {
                m_MinId = value;
                m_NextFreeId = value; 
                if (m_MinId > m_MaxId)
                {
                    m_MaxId = m_MinId;
                }
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Allowed only before any identifier is drawn. If the new maximum lies below MinId, MinId
        /// is lowered to match and the counter follows it.
        /// </summary>
        internal bool SetMaxId(int value)
        {
            if (value > MinRange && value <= MaxRange && !IsAlreadyInUse)
            {
                m_MaxId = value;
                if (m_MaxId < m_MinId)
                {
                    m_MinId = m_MaxId;
                    m_NextFreeId = m_MinId;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method is called by the delete methods of VatService.
        /// All deleted Ids must be collected to use them again.
        /// All cleared rows  in the own core array `clearedRows` must be collected to
        /// reuse them. 
        /// when deleting a row in the middle (no more tags after the deleted tags) then deleted Id's will
        /// be collected.
        /// </summary>
        /// <param name="value">Id of the deleted tag</param>
        internal bool AddDeletedId(int value)
        {
            bool res = false;
            //check range first: valid Ids results in set m_NextFreeId
            if (value >= MinId && value <= MaxId)
            {
                //do not add reserved ids, silently ignore it!
                if (ReservedIdMin > value || value > ReservedIdMax)
                {
                    // If the deleted identifier was the last one handed out, the counter is moved
                    // back instead of storing the identifier. Example: counter 11, delete 10, so
                    // the counter becomes 10. If 9 and 8 are in FreeIds, they are also taken out
                    // of the list and the counter becomes 8.
                    if (value == m_NextFreeId - 1)
                    {// it is the last settled free Id => set it back to it!
                        m_NextFreeId = value;
                        //and second: try to set it back to numbers of the list of released Ids
                        if (null != m_FreeIds)
                        {
                            if (m_FreeIds.Count > 0)
                            {
                                //decrement m_NextFreeId as long as we have numbers in the m_FreeIds in all numbers except mixed reserved ids
                                int numberToCheck = m_NextFreeId - 1;
                                bool inList = true;
                                // The walk stops at the first number below the counter that is not
                                // in FreeIds, or at MinId. The reserved band is never stored in
                                // FreeIds, so the walk cannot move the counter into it.
                                while (inList && m_FreeIds.Count > 0 && numberToCheck >= MinId)
                                {
                                    inList = m_FreeIds.Contains(numberToCheck);
                                    if (inList)
                                    {
                                        m_NextFreeId = numberToCheck;
                                        m_FreeIds.Remove(numberToCheck);
                                        numberToCheck = m_NextFreeId - 1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //add to existing released Tags
                        if (null == m_FreeIds)
                        {
                            m_FreeIds = new List<int>();
                        }
                        // Duplicates are not checked. Deleting the same identifier twice stores it
                        // twice, and it would then be handed out twice.
                        m_FreeIds.Add(value);
                    }
                    // True for any non-reserved identifier within [MinId, MaxId]. Reserved and
                    // out-of-range identifiers return false without changing the state.
                    res = true;

                }
            }
            return res;
        }

        /// <summary>
        /// Restores saved state, for example when a table is loaded. It throws
        /// VatServiceIdManagerDataInconsistencyException if nextFreeId lies outside [MinId, MaxId]
        /// or in the reserved band, or if a free id lies in the reserved band, below MinId, or
        /// above nextFreeId.
        /// </summary>
        internal void SetInitialValues(int nextFreeId, List<int> freeIds)
        {
            //check consistency of the paramters
            if (nextFreeId < MinId || nextFreeId > MaxId)
            {
                throw new VatServiceIdManagerDataInconsistencyException("Cannot initialize internal ID Manager. Parameter nextFreeId " + nextFreeId.ToString() + 
                    " is not inside the Interval [ " + MinId.ToString() + "; " + MaxId.ToString() + "]!");
            }
            if (ReservedIdMin <= nextFreeId && nextFreeId <= ReservedIdMax)
            {
                throw new VatServiceIdManagerDataInconsistencyException("Cannot initialize internal ID Manager. Parameter nextFreeId" + nextFreeId.ToString() +
                    " is  inside the Interval of Reserved IDs [ " + ReservedIdMin.ToString() + "; " + ReservedIdMax.ToString() + "]!");
            }
            if (null != freeIds)
            {
                if (freeIds.Count > 0)
                {
                    int minGet = freeIds[0];
                    int maxGet = freeIds[0];
                    // The loop starts at index 0, so every entry, freeIds[0] included, is tested
                    // against the reserved band.
                    for (int i = 0; i < freeIds.Count; i++)
                    {
                        minGet = Math.Min(minGet, freeIds[i]);
                        maxGet = Math.Max(maxGet, freeIds[i]);
                        if (ReservedIdMin <= freeIds[i] && freeIds[i] <= ReservedIdMax)
                        {
                            throw new VatServiceIdManagerDataInconsistencyException(
                            "Cannot initialize internal ID Manager. One ID in Parameter freeIds " + freeIds[i].ToString() +
                                " is  inside the Interval of Reserved IDs [ " + ReservedIdMin.ToString() + "; " + ReservedIdMax.ToString() + "]!");
                        }
                    }
                    if (minGet < MinId)
                    {
                        throw new VatServiceIdManagerDataInconsistencyException("Cannot initialize internal ID Manager. Min(FreeIds)" + minGet.ToString() +
                            " is not inside the Interval [ " + MinId.ToString() + "; " + MaxId.ToString() + "]!");
                    }
                    if (maxGet >= nextFreeId)
                    {
                        throw new VatServiceIdManagerDataInconsistencyException("Cannot initialize internal ID Manager. Max(FreeIds)" + maxGet.ToString() +
                            " is not inside the Interval [ " + MinId.ToString() + "; " + MaxId.ToString() + "]!");
                    }
                }
            }
            //ReservedIds must not appear in case of nextFreeId and freeIds
            m_NextFreeId = nextFreeId;
            // The list is stored by reference, not copied. Later changes made by the manager are
            // visible to the caller's list, and changes by the caller are visible to the manager.
            m_FreeIds = freeIds;
            
        }
        #endregion
        #region members
        #endregion

        #region ToString

        public override string ToString()
        {
            StringBuilder buf = new StringBuilder("Siemens.Simatic.PlcLanguages.VatService.VatIdManager\n");
            buf.Append("MinId             : ").Append(MinId).Append("\n"); ;
            buf.Append("MaxId             : ").Append(MaxId).Append("\n"); ;
            buf.Append("Capacity          : ").Append(Capacity).Append("\n"); ;
            buf.Append("NextFreeId        : ").Append(NextFreeId).Append("\n"); ;
            buf.Append("IsAlreadyUsed     : ").Append(IsAlreadyInUse).Append("\n"); ;
            buf.Append("Free deleted Id's (m_FreeIds.Count): ").Append(m_FreeIds == null ? 0 : m_FreeIds.Count).Append("\n");
            return buf.ToString();
        }

        #endregion

		private const int m_OutOfRangeVal = int.MinValue;

		private const int m_MinRange = int.MinValue + 1;

		private const int m_MaxRange = int.MaxValue;

		/// <summary>
		/// current smallest free Id
		/// </summary>
		private int m_NextFreeId;

		private List<int> m_FreeIds;

		private ICommonUIdProvider m_CommonUIdProvider;

		private const string m_IdManagerError = "Cannot initialize internal ID Manager. ";


	}
}
