namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This sealed class provides an implementation of the interface <see cref="ICommonUIdProvider"/>.
    /// </summary>
    public sealed class CommonUIdProvider : ICommonUIdProvider
    {
        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="CommonUIdProvider"/> class.
        /// </summary>
        public CommonUIdProvider()
        {
        }

        #endregion

        #region Constants

        /// <summary>
        /// Ids 1 to 20 are reserved. They are never handed out, and releasing them is ignored.
        /// </summary>
        private const int c_MaxReservedUId = 20;
        private const int c_FirstUnreservedId = c_MaxReservedUId + 1;
        /// <summary>
        /// Caps how many gaps InitializeImpl records as released, which limits memory when the
        /// initial ids are spread far apart.
        /// </summary>
        private const int c_MaxStackSize = 5000;

        #endregion

        #region ICommonUIdProvider members

        /// <summary>
        /// Gets the number of reserved UIDs which are always created by default.
        /// </summary>
        public static int NumberOfReservedUIds => c_MaxReservedUId;

        /// <summary>
        /// Gets the current maximum UId that was already handed out.
        /// </summary>
        /// <value>The current maximum UId that was already handed out.</value>
        public int CurrentMaxUId => m_NextUId - 1;

        /// <summary>
        /// Gets a value indicating whether there is an impending overflow of the UId numbers.
        /// </summary>
        /// <value><c>true</c> if there is an impending overflow; otherwise, <c>false</c>.</value>
        public bool ImpendingOverflow { get; private set; }

        /// <summary>
        /// Gets or sets the impending overflow warning level.
        /// </summary>
        /// <value>The impending overflow warning level.</value>
        public int ImpendingOverflowLevel
        {
            get
            {
                return m_OverflowWarnLevel;
            }
            set
            {
                m_OverflowWarnLevel = value;
                // Uses a strict less-than comparison, the same as release and initialize.
                // AllocateNextUId uses less-than-or-equal, so exactly at the level the flag
                // depends on which call ran last.
                ImpendingOverflow = this.AvailableUIds(0) < m_OverflowWarnLevel;
            }
        }

        /// <summary>
        /// Gets the next unique identifier.
        /// </summary>
        /// <param name="impendingOverflow">
        /// Indicates whether there is impending overflow of the UId numbers or not.
        /// </param>
        /// <returns>The next unique id.</returns>
        /// <exception cref="OverflowException">
        /// There are no free UIDs left.
        /// </exception>
        public int GetOneUId(out bool impendingOverflow)
        {
            lock (m_Lock)
            {
                return GetOneUIdImpl(out impendingOverflow);
            }
        }

        /// <summary>
        /// Gets an array of next unique identifiers. (Thread save)
        /// </summary>
        /// <param name="numberOfUIds">
        /// The number of unique identifiers searched.
        /// </param>
        /// <param name="impendingOverflow">
        /// <c>true</c> if there is an impending overflow; otherwise, <c>false</c>.
        /// </param>
        /// <returns>An array of next unique ids.</returns>
        /// <remarks>
        /// This method has a corresponding method <see cref="ReleaseManyUIds"/> which should be
        /// used to release all the previously retrieved UIds.
        /// </remarks>
        public int[] GetManyUIds(int numberOfUIds, out bool impendingOverflow)
        {
            lock (m_Lock)
            {
                return GetManyUIdsImpl(numberOfUIds, out impendingOverflow);
            }
        }

        /// <summary>
        /// Releases the to be used uid value to another client of this class. (Thread save)
        /// </summary>
        /// <param name="uId">
        /// The UID to be released.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// The UID number was already released or is missing in the list of initial UIDs.
        /// </exception>
        public void ReleaseOneUId(int uId)
        {
            // Reserved ids are filtered out before taking the lock, so releasing them does
            // nothing.
            if (uId > c_MaxReservedUId)
            {
                lock (m_Lock)
                {
                    ReleaseOneUIdImpl(uId);
                }
            }
        }

        /// <summary>
        /// This method can release an array of unique identifiers. This method has to
        /// be used if the previously UIds to be used to create icons ("graphic
        /// aggregates").
        /// </summary>
        /// <param name="uIds">An array of uIds to be released.</param>
        /// <exception cref="InvalidOperationException">
        /// The UID number was already released or is missing in the list of initial UIDs.
        /// </exception>
        public void ReleaseManyUIds(int[] uIds)
        {
            if (uIds == null)
            {
                return;
            }

            // Ids are released one at a time under one lock. If a duplicate throws, the ids before
            // it in the array stay released.
            lock (m_Lock)
            {
                foreach (int uId in uIds)
                {
                    if (uId > c_MaxReservedUId)
                    {
                        ReleaseOneUIdImpl(uId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the desired reserved UId number.
        /// </summary>
        /// <param name="reservedUId">The number of the desired reserved UId.</param>
        /// <returns>The desired reserved UId number.</returns>
        public int GetReservedUId(ReservedUId reservedUId)
        {
            lock (m_Lock)
            {
                return GetReservedUIdImpl(reservedUId);
            }
        }

        /// <summary>
        /// Resets this instance to its original internal uid status.
        /// </summary>
        public void Reset()
        {
            lock (m_Lock)
            {
                ResetImpl();
            }
        }

        /// <summary>
        /// Resets this instance to its original internal UId status plus the specified initial UId list.
        /// </summary>
        /// <param name="initialUIds">An array of initial UIds.</param>
        /// <remarks>
        /// Gaps between the given UIds are collected as released UIds (up to a maximum count),
        /// so they can be handed out again. A UId given twice causes an exception.
        /// </remarks>
        public void ResetAndInitialize(int[] initialUIds)
        {
            // Reset and initialize run under one lock, so no other thread sees the state in
            // between.
            lock (m_Lock)
            {
                ResetImpl();

                if (initialUIds != null)
                {
                    InitializeImpl(initialUIds);
                }
            }
        }

        /// <summary>
        /// Resets and initializes this instance with a maximum initial UId.
        /// </summary>
        /// <param name="initialMaxUId">The initial maximum UId.</param>
        /// <exception cref="ArgumentException">
        /// The initial maximum UId number must be lass than Int32.MaxValue.
        /// </exception>
        public void ResetAndInitialize(int initialMaxUId)
        {
            // MaxValue is rejected because m_NextUId = initialMaxUId + 1 would overflow.
            if (initialMaxUId == Int32.MaxValue)
            {
                throw new ArgumentException(
                  "The initial maximum UId number must be lass than int.MaxValue.",
                  nameof(initialMaxUId));
            }

            lock (m_Lock)
            {
                ResetImpl();
                // The ids up to initialMaxUId are treated as used, and no gaps are recorded.
                m_NextUId = initialMaxUId + 1;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Allocates the next UId.
        /// </summary>
        /// <returns>The next UId.</returns>
        /// <exception cref="OverflowException">
        /// There are no free UIds left.
        /// </exception>
        private int AllocateNextUId()
        {
            int currUId;
            // Released ids are handed out before new ones. HashSet gives no order, so which
            // released id comes back is not fixed.
            if (m_ReleasedUIds.Count > 0)
            {
                // retrieve first element of the released set
                currUId = m_ReleasedUIds.First();
                m_ReleasedUIds.Remove(currUId);
            }
            else
            {
                // New ids stop below Int32.MaxValue, so MaxValue itself is never issued from the
                // counter.
                if (m_NextUId >= Int32.MaxValue)
                {
                    throw new OverflowException();
                }

                currUId = m_NextUId;
                m_NextUId++;
            }

            // Impending overflow detection.
            ImpendingOverflow = this.AvailableUIds(0) <= m_OverflowWarnLevel;
            return currUId;
        }

        /// <summary>
        /// Gets the next UId. This method must be called from a thread-safe context.
        /// </summary>
        /// <param name="impendingOverflow">
        /// Indicates whether there is impending overflow of the UId numbers or not.
        /// </param>
        /// <returns>The next UId.</returns>
        /// <exception cref="OverflowException">
        /// There are no free UIds left.
        /// </exception>
        private int GetOneUIdImpl(out bool impendingOverflow)
        {
            var result = AllocateNextUId();
            impendingOverflow = this.ImpendingOverflow;
            return result;
        }

        /// <summary>
        /// Gets the next UId. This method must be called from a thread-safe context.
        /// </summary>
        /// <param name="numberOfUIds">The number of unique identifiers searched.</param>
        /// <param name="impendingOverflow">
        /// Indicates whether there is impending overflow of the UId numbers or not.
        /// </param>
        /// <returns>The next UIds in an array.</returns>
        /// <exception cref="OverflowException">
        /// There are not enough free UIds left.
        /// </exception>
        private int[] GetManyUIdsImpl(int numberOfUIds, out bool impendingOverflow)
        {
            // Checked before allocating anything, so a request that is too large throws without
            // using up any ids. A negative count makes the array constructor throw.
            if (this.AvailableUIds(0) < numberOfUIds)
            {
                throw new OverflowException();
            }

            var uIds = new int[numberOfUIds];
            for (int i = 0; i < uIds.Length; ++i)
            {
                uIds[i] = AllocateNextUId();
            }

            impendingOverflow = this.ImpendingOverflow;
            return uIds;
        }

        /// <summary>
        /// Gets the reserved UId which must exist in any case. It never creates a new UId,
        /// but only returns a reserved one.
        /// </summary>
        /// <returns>The reserved UId.</returns>
        private static int GetReservedUIdImpl(ReservedUId reservedUId)
        {
            return (int)reservedUId;
        }

        /// <summary>
        /// Releases the specified UId. This method must be called from a thread-safe context.
        /// </summary>
        /// <param name="uId">The UID to be released.</param>
        /// <exception cref="InvalidOperationException">
        /// The UID number was already released or is missing in the list of initial UIDs.
        /// </exception>
        private void ReleaseOneUIdImpl(int uId)
        {
            // Releasing the most recently issued counter id moves the counter back instead of
            // adding the id to the set. Only the top id is folded back; lower released ids that
            // become the top later stay in the set, and releasing one of them again throws below.
            if (m_NextUId - 1 == uId && !m_ReleasedUIds.Contains(uId))
            {
                m_NextUId--; // reset m_NextUID to former UID (allow reuse)
            }
            else
            {
                // The duplicate check covers the set and the id the counter points at. Releasing an
                // id above m_NextUId that was never issued is accepted.
                if (m_ReleasedUIds.Contains(uId) || uId == m_NextUId)
                {
                    throw new InvalidOperationException(
                        $"The UID [{uId}] was already released or missing in the list of initial UIDs.");
                }
                m_ReleasedUIds.Add(uId);
            }

            this.ImpendingOverflow = this.AvailableUIds(0) < m_OverflowWarnLevel;
        }

        /// <summary>
        /// Resets the this instance to its original internal UId status.
        /// </summary>
        private void ResetImpl()
        {
            // The warning level returns to its default on every reset, so any custom
            // ImpendingOverflowLevel is lost.
            m_OverflowWarnLevel = 200000;
            m_NextUId = c_FirstUnreservedId;
            ImpendingOverflow = false;
            m_ReleasedUIds.Clear();
        }

        /// <summary>
        /// Initializes this instance by taking the otherwise already created UId
        /// into consideration.
        /// </summary>
        /// <param name="initialUIds">An array of initial UIds.</param>
        private void InitializeImpl(int[] initialUIds)
        {
            // Sorts a copy so the caller's array is left unchanged.
            var copyOfInitialUIds = new int[initialUIds.Length];
            Array.Copy(initialUIds, copyOfInitialUIds, copyOfInitialUIds.Length);
            Array.Sort(copyOfInitialUIds);

            int nextUid = c_FirstUnreservedId;
            if (copyOfInitialUIds.Length != 0)
            {
                foreach (int otherUID in copyOfInitialUIds)
                {
                    if (otherUID > c_MaxReservedUId)
                    {
                        // After sorting, a duplicate is always adjacent, so comparing with the
                        // previous id finds it.
                        if (otherUID == nextUid - 1)
                        {
                            throw new InvalidOperationException("This UId (" + otherUID + ") already exists!");
                        }
                        // Records each gap id as released until the cap is reached. For example,
                        // initial ids 22 and 25 record 21, 23 and 24, and the counter ends at 26.
                        // Gaps beyond the cap are skipped and never issued.
                        while ((m_ReleasedUIds.Count < c_MaxStackSize) && (otherUID > nextUid))
                        {
                            m_ReleasedUIds.Add(nextUid);
                            nextUid++;
                        }
                        // Safe next available UID
                        nextUid = otherUID + 1;
                    }
                }
            }

            m_NextUId = nextUid;
            ImpendingOverflow = this.AvailableUIds(0) < m_OverflowWarnLevel;
        }

        /// <summary>
        /// Calculate remaining free slots for unique UIds.
        /// </summary>
        /// <param name="numberOfDemandedIds">Number of ids the caller wants to be available afterwards.</param>
        /// <returns>The number of free slots available for uid requisition.</returns>
        private long AvailableUIds(int numberOfDemandedIds)
        {
            // The count is computed as a long, so adding the released count cannot overflow.
            if (m_NextUId < int.MaxValue)
            {
                // For example, with m_NextUId at 21 and three released ids, this gives 2147483647
                // − 21 + 3.
                return int.MaxValue - m_NextUId - numberOfDemandedIds + m_ReleasedUIds.Count;
            }
            return m_ReleasedUIds.Count - numberOfDemandedIds;
        }

        #endregion

        #region Instance fields

        /// <summary>
        ///  Synchronization primitive used to ensure sequential execution.
        ///  Thread safety is necessary as the creation of instance icons
        ///  is done asynchronously in the background thread.
        /// </summary>
        private readonly object m_Lock = new object();

        /// <summary>
        /// The next UId
        /// </summary>
        private int m_NextUId = c_FirstUnreservedId;

        /// <summary>
        /// A set of released UIds which can be handed out again.
        /// </summary>
        private readonly HashSet<int> m_ReleasedUIds = new HashSet<int>();

        /// <summary>
        /// An overflow warn level: below it <see cref="ImpendingOverflow"/> becomes true.
        /// </summary>
        private int m_OverflowWarnLevel = 200000;

        #endregion
    }
}
