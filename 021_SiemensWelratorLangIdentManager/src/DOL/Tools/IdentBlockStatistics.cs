/*
 * Collects ident statistics for one block. Analyze fetches the block's business logic object and
 * its ident manager, then enumerates the idents inside a registration scope. Each ident is filed
 * under an IdentTypeStatistics for its concrete runtime type. The query methods read from that
 * per-type dictionary and sum ident counts and cross-reference location counts across all types.
 * Analyze must run before the queries return any data: until then every total is 0 and no type is
 * available.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;

using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;

using Siemens.Automation.Basics.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    [ExcludeFromCodeCoverage]
    internal class IdentBlockStatistics : IIdentBlockStatistics
    {
        private readonly ICoreObject m_Block;
        /// <summary>
        /// Keyed by each ident's runtime type from GetType(), so each concrete class gets its own
        /// entry instead of sharing one with an interface it implements.
        /// </summary>
        private readonly IDictionary<Type, IdentTypeStatistics> m_IdentStatisticyInfoByType;

        internal IdentBlockStatistics(ICoreObject block)
        {
            m_Block = block;
            m_IdentStatisticyInfoByType = new PEDictionary<Type, IdentTypeStatistics>();
        }

        /// <summary>
        /// Returns core object of block for which this statistics object was created
        /// </summary>
        public ICoreObject Block
        {
            get
            {
                return m_Block;
            }
        }

        /// <summary>
        /// Adds up each per-type TotalIdentCount; with no types recorded the result is 0.
        /// </summary>
        public int GetTotalIdentCount()
        {
            int totalIdentCount = 0;
            foreach (IIdentTypeStatistics statistics in m_IdentStatisticyInfoByType.Values)
            {
                totalIdentCount = totalIdentCount + statistics.TotalIdentCount;
            }

            return totalIdentCount;
        }

        public IEnumerable<Type> GetAvailableIdentTypes()
        {
            foreach (Type type in m_IdentStatisticyInfoByType.Keys)
            {
                yield return type;
            }

            yield break;
        }

        /// <summary>
        /// Only types that Analyze actually met are keys, so callers should pick from
        /// GetAvailableIdentTypes. Any other type throws ArgumentException, including an interface
        /// the idents implement.
        /// </summary>
        public IIdentTypeStatistics GetStatisticsForType(Type identType)
        {
            if (!m_IdentStatisticyInfoByType.ContainsKey(identType))
            {
                throw new ArgumentException("Given identType is not a valid value - see GetAvailableIdentTypes()", "identType");
            }

            return m_IdentStatisticyInfoByType[identType];
        }

        public int GetTotalNumberOfXrefLocations(bool hidden)
        {
            int totalLocationCount = 0;
            foreach (IIdentTypeStatistics statistics in m_IdentStatisticyInfoByType.Values)
            {
                totalLocationCount = totalLocationCount + statistics.GetTotalNumberOfXrefLocations(hidden);
            }

            return totalLocationCount;
        }

        internal void Analyze()
        {
            // A missing business logic object and a missing ident manager both fail with
            // InvalidOperationException, and the dictionary is left unchanged.
            IIECPLObject iecplobject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(m_Block) as IIECPLObject;
            if (iecplobject == null)
            {
                throw new InvalidOperationException("Could not get BL for block");
            }

            IIdentManagerExternal identManager = iecplobject.IdentManager;
            if (identManager == null)
            {
                throw new InvalidOperationException("Could not get IdentManager for block");
            }

            // The using block releases the registration once enumeration ends, also when
            // AnalyzeIdent throws part way. In that case the types filed so far stay in the
            // dictionary.
            using (identManager.Register(IdentManagerRegisterMode.ReadStoreDataAndEventStopper))
            {
                foreach (IIdent ident in identManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.NoXref))
                {
                    GetOrCreateIdentTypeStatistics(ident).AnalyzeIdent(ident);
                }
            }
        }

        /// <summary>
        /// Example: two idents of the same concrete class share one entry, created for the first
        /// and reused for the second; an ident of another class adds a second key.
        /// </summary>
        internal IdentTypeStatistics GetOrCreateIdentTypeStatistics(IIdent ident)
        {
            Type identType = ident.GetType();
            IdentTypeStatistics statisticsInfo;
            if (m_IdentStatisticyInfoByType.ContainsKey(identType))
            {
                statisticsInfo = m_IdentStatisticyInfoByType[identType];
            }
            else
            {
                statisticsInfo = new IdentTypeStatistics(identType);
                m_IdentStatisticyInfoByType.Add(identType, statisticsInfo);
            }
            return statisticsInfo;
        }
    }
}
