/*
 * Keeps label statement identifiers in three separate groups: potentially critical, uncritical and
 * critical. Potentially critical labels build up until SetPotentiallyCriticalLabelsUncritical
 * moves all of them into the uncritical group and empties the pending list. Critical labels are
 * added on their own and are never removed here. No method removes a label from one group when it
 * is added to another, so one label can be in several groups at once.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors
{
    internal class CriticalLabelsCollector : ICriticalLabelsCollector
    {
        private readonly ICollection<UniqueStatementId> m_PotentiallyCriticalLabels;

        private readonly ICollection<UniqueStatementId> m_UncriticalLabels;

        private readonly ICollection<UniqueStatementId> m_CriticalLabel;

        public CriticalLabelsCollector()
        {
            // Unlike the other two sets, this List keeps duplicates and insertion order, and
            // Contains scans it linearly.
            m_PotentiallyCriticalLabels = new List<UniqueStatementId>();
            m_UncriticalLabels = new HashSet<UniqueStatementId>();
            m_CriticalLabel = new HashSet<UniqueStatementId>();
        }

        public void AddPotentiallyCriticalLabel(UniqueStatementId labelStatement)
        {
            m_PotentiallyCriticalLabels.Add(labelStatement);
        }

        public void AddCriticalLabel(UniqueStatementId labelStatement)
        {
            m_CriticalLabel.Add(labelStatement);
        }

        public void ClearPotentiallyCriticalLabels()
        {
            m_PotentiallyCriticalLabels.Clear();
        }

        public bool IsLabelUncritical(UniqueStatementId labelStatement)
        {
            return m_UncriticalLabels.Contains(labelStatement);
        }

        public bool IsLabelPotentiallyCritical(UniqueStatementId labelStatement)
        {
            return m_PotentiallyCriticalLabels.Contains(labelStatement);
        }

        public bool IsLabelCritical(UniqueStatementId labelStatement)
        {
            return m_CriticalLabel.Contains(labelStatement);
        }

        public void SetPotentiallyCriticalLabelsUncritical()
        {
            // The copy must come before the clear, or the pending labels would be lost; the
            // uncritical HashSet keeps each label once.
            m_UncriticalLabels.AddRange(m_PotentiallyCriticalLabels);
            ClearPotentiallyCriticalLabels();
        }
    }
}
