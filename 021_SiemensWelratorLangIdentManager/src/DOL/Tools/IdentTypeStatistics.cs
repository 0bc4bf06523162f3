/*
 * Holds the idents of one concrete type found in a block, each keyed by its RefId with an
 * IdentDetails object built from the ident. AnalyzeIdent records new RefIds. The getters report
 * the count, the RefIds in order of first arrival, per-ident details, and cross-reference location
 * totals summed over all details.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    [ExcludeFromCodeCoverage]
    internal class IdentTypeStatistics : IIdentTypeStatistics
    {
        private readonly Type m_IdentType;
        /// <summary>
        /// The list keeps arrival order and the dictionary maps the same RefIds to their details.
        /// AnalyzeIdent adds to both together, so they always hold the same keys.
        /// </summary>
        private readonly IList<int> m_Idents;
        private readonly IDictionary<int, IdentDetails> m_DetailsByIdent;

       internal IdentTypeStatistics(Type identType)
        {
            m_IdentType = identType;
            m_Idents = new PEList<int>();
            m_DetailsByIdent = new PEDictionary<int, IdentDetails>();
        }

        /// <summary>
        /// Gets the specific Type of a described ident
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
                return m_Idents.Count;
            }
        }

        public IEnumerable<int> GetAvailableIdents()
        {
            foreach (int refid in m_Idents)
            {
                yield return refid;
            }
        }

        /// <summary>
        /// Sums each ident's count for the given flag; with no idents the result is 0.
        /// </summary>
        public int GetTotalNumberOfXrefLocations(bool hidden)
        {
            int totalNumberOfXrefLocations = 0;
            foreach (IdentDetails identDetails in m_DetailsByIdent.Values)
            {
                totalNumberOfXrefLocations = totalNumberOfXrefLocations + identDetails.GetTotalNumberOfXrefLocations(hidden);
            }

            return totalNumberOfXrefLocations;
        }

        public IIdentDetails GetIdentDetails(int identRefId)
        {
            // An unknown RefId throws ArgumentException before the dictionary is read.
            if (!m_Idents.Contains(identRefId))
            {
                throw new ArgumentException("There is no information for Ident with given RefId", "identRefId");
            }

            return m_DetailsByIdent[identRefId];
        }

        internal void AnalyzeIdent(IIdent ident)
        {
            int refId = ident.RefId;
            // A RefId seen again is ignored, so the first ident's details are kept and an ident
            // analyzed twice counts once.
            if (!m_Idents.Contains(refId))
            {
                m_Idents.Add(refId);
                IdentDetails details = new IdentDetails(ident);
                m_DetailsByIdent.Add(refId, details);
            }
        }
    }
}
