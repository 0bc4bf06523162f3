/*
 * Collects jump statement identifiers in a set. AddJump fills the set, CriticalJumps returns the
 * live collection and not a copy, and ClearCriticalJumps empties it for reuse.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors
{
    internal class CriticalJumpsCollector : ICriticalJumpsCollector
    {
        private readonly ICollection<UniqueStatementId> m_CriticalJumps;

        public CriticalJumpsCollector()
        {
            // A HashSet keeps adding the same jump twice to one entry.
            m_CriticalJumps = new HashSet<UniqueStatementId>();
        }

        public ICollection<UniqueStatementId> CriticalJumps
        {
            get
            {
                return m_CriticalJumps;
            }
        }

        public void AddJump(UniqueStatementId jumpStatement)
        {
            m_CriticalJumps.Add(jumpStatement);
        }

        public void ClearCriticalJumps()
        {
            m_CriticalJumps.Clear();
        }
    }
}
