/*
 * Keeps running totals for one ident type across blocks. MergeStatisticsInfo adds one block's
 * ident count and both cross-reference counts, and the getters return the sums.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    internal class IdentTypeStatisticsSummary : IIdentTypeStatisticsSummary
    {
        private readonly Type m_IdentType;

        private int m_IdentCount;
        private int m_XRefCount;
        private int m_HiddenXRefCount;

      internal IdentTypeStatisticsSummary(Type identType)
        {
            m_IdentType = identType;
            m_IdentCount = 0;
            m_XRefCount = 0;
            m_HiddenXRefCount = 0;
        }

        /// <summary>
        /// Gets the specific Type of an ident
        /// </summary>
        public Type IdentType
        {
            get
            {
                return m_IdentType;
            }
        }

        public int TotalIdentCount
        {
            get
            {
                return m_IdentCount;
            }
        }

        /// <summary>
        /// Returns the hidden or the non-hidden total; MergeStatisticsInfo sums each one
        /// separately.
        /// </summary>
        public int GetTotalNumberOfXrefLocations(bool hidden)
        {
            if (hidden)
            {
                return m_HiddenXRefCount;
            }
            else
            {
                return m_XRefCount;
            }
        }

        /// <summary>
        /// Merging adds without any check, so merging the same statistics twice counts them twice.
        /// For instance, merging 2 idents into a total of 3 gives 5.
        /// </summary>
        internal void MergeStatisticsInfo(IIdentTypeStatistics typeStatistics)
        {
            m_IdentCount = m_IdentCount + typeStatistics.TotalIdentCount;
            m_XRefCount = m_XRefCount + typeStatistics.GetTotalNumberOfXrefLocations(false);
            m_HiddenXRefCount = m_HiddenXRefCount + typeStatistics.GetTotalNumberOfXrefLocations(true);
        }
    }
}
