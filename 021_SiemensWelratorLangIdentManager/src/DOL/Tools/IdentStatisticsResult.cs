/*
 * Aggregates ident statistics over several blocks, holding one IdentBlockStatistics per analyzed
 * block. AnalyzeBlock adds blocks, and the query methods sum across them. Several answers are
 * cached: the union of ident types, the per-type summaries and the two cross-reference totals.
 * These caches are filled on first query and later AnalyzeBlock calls do not reset them, so all
 * blocks should be added before the first query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    [ExcludeFromCodeCoverage]
    internal class IdentStatisticsResult : IIdentStatisticsResult
    {
        private readonly IDictionary<ICoreObject, IdentBlockStatistics> m_IdentBlockStatisticyByBlock;
        /// <summary>
        /// Built by InitOverAllIdentTypes on first use; null means it has not been built yet.
        /// </summary>
        private IList<Type> m_OverallIdentTypes;
        /// <summary>
        /// Holds the summaries already merged per type; GetStatisticsForType creates it lazily.
        /// </summary>
        private IDictionary<Type, IdentTypeStatisticsSummary> m_TypeStatisticSummaries;

        /// <summary>
        /// -1 marks a total not yet computed, since 0 is a valid cached result; the hidden and
        /// non-hidden totals are cached separately.
        /// </summary>
        private int m_TotalXRefs = -1;
        private int m_HiddenTotalXRefs = -1;

        internal IdentStatisticsResult()
        {
            m_IdentBlockStatisticyByBlock = new PEDictionary<ICoreObject, IdentBlockStatistics>();
        }

        /// <summary>
        /// Not cached: the block counts are summed again on each call.
        /// </summary>
        public int GetTotalIdentCount()
        {
            int totalIdentCount = 0;
            foreach (IdentBlockStatistics statistics in m_IdentBlockStatisticyByBlock.Values)
            {
                totalIdentCount = totalIdentCount + statistics.GetTotalIdentCount();
            }

            return totalIdentCount;
        }

        public IEnumerable<Type> GetAvailableIdentTypes()
        {
            if (m_OverallIdentTypes == null)
            {
                InitOverAllIdentTypes();
            }

            foreach (Type type in m_OverallIdentTypes)
            {
                yield return type;
            }

            yield break;
        }

        public IIdentTypeStatisticsSummary GetStatisticsForType(Type identType)
        {
            if (m_OverallIdentTypes == null)
            {
                InitOverAllIdentTypes();
            }

            // Only types found in at least one analyzed block are accepted; any other type throws
            // ArgumentException.
            if (!m_OverallIdentTypes.Contains(identType))
            {
                throw new ArgumentException("Given identType is not a valid value - see GetAvailableIdentTypes()", "identType");
            }

            if (m_TypeStatisticSummaries != null && m_TypeStatisticSummaries.ContainsKey(identType))
            {
                return m_TypeStatisticSummaries[identType];
            }

            if (m_TypeStatisticSummaries == null)
            {
                m_TypeStatisticSummaries = new Dictionary<Type, IdentTypeStatisticsSummary>();
            }

            // Example: if block A has 2 idents of the type and block B has 3, the summary reports
            // 5. Cross-reference counts are added the same way.
            IdentTypeStatisticsSummary summary = new IdentTypeStatisticsSummary(identType);
            foreach (IdentBlockStatistics blockStatistics in m_IdentBlockStatisticyByBlock.Values)
            {
                // The type is checked first because a block's GetStatisticsForType throws for
                // types it never met.
                if (System.Linq.Enumerable.ToList(blockStatistics.GetAvailableIdentTypes()).Contains(identType))
                {
                    summary.MergeStatisticsInfo(blockStatistics.GetStatisticsForType(identType));
                }
            }

            m_TypeStatisticSummaries.Add(identType, summary);
            return summary;
        }

        public int GetTotalNumberOfXrefLocations(bool hidden)
        {
            if (hidden)
            {
                if (m_HiddenTotalXRefs >= 0)
                {
                    return m_HiddenTotalXRefs;
                }
            }
            else if (m_TotalXRefs >= 0)
            {
                return m_TotalXRefs;
            }

            // On a cache miss the blocks are summed for the requested flag, and the result is
            // stored only in that flag's field.
            int totalXRefs = 0;
            foreach (IdentBlockStatistics blockStatistics in m_IdentBlockStatisticyByBlock.Values)
            {
                totalXRefs = totalXRefs + blockStatistics.GetTotalNumberOfXrefLocations(hidden);
            }

            if (hidden)
            {
                m_HiddenTotalXRefs = totalXRefs;
            }
            else
            {
                m_TotalXRefs = totalXRefs;
            }

            return totalXRefs;
        }

        public IEnumerable<ICoreObject> GetAnalyzedBlocks()
        {
            foreach (ICoreObject coreObject in m_IdentBlockStatisticyByBlock.Keys)
            {
                yield return coreObject;
            }

            yield break;
        }

        public IIdentBlockStatistics GetStatisticsForBlock(ICoreObject block)
        {
            if (!m_IdentBlockStatisticyByBlock.ContainsKey(block))
            {
                throw new ArgumentException("block has no statistics information available - see GetAnalyzedBlocks()", "block");
            }

            return m_IdentBlockStatisticyByBlock[block];
        }

        /// <summary>
        /// Builds the union of all block types in first-seen order, adding each type once.
        /// </summary>
        private void InitOverAllIdentTypes()
        {
            m_OverallIdentTypes = new List<Type>();
            foreach (IdentBlockStatistics blockStatistics in m_IdentBlockStatisticyByBlock.Values)
            {
                foreach (Type type in blockStatistics.GetAvailableIdentTypes())
                {
                    if (!m_OverallIdentTypes.Contains(type))
                    {
                        m_OverallIdentTypes.Add(type);
                    }
                }
            }
        }

        internal void AnalyzeBlock(ICoreObject block)
        {
            if (m_IdentBlockStatisticyByBlock.ContainsKey(block))
            {
                throw new ArgumentException("Block was already analyzed", "block");
            }

            // The block is analyzed before it is added, so if Analyze throws, no entry is stored
            // and the block can be analyzed again.
            IdentBlockStatistics identBlockStatistics = new IdentBlockStatistics(block);
            identBlockStatistics.Analyze();
            m_IdentBlockStatisticyByBlock.Add(block, identBlockStatistics);
        }
    }
}
