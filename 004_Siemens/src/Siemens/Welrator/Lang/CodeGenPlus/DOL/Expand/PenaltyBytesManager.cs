/*
 * Sums penalty bytes at most once per map id: each id is first normalized by
 * PenaltyBytesOptimizer, and only ids missing from the shared set add their bytes and are
 * recorded.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.CodeGenPlus.Service;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class PenaltyBytesManager : IPenaltyBytesManager
    {
        private HashSet<int> m_RIDPenaltySet;
        internal int PenaltyBytes {get;set;}

        internal PenaltyBytesManager(HashSet<int> ridPenaltySet)
        {
            PenaltyBytes = 0;
            m_RIDPenaltySet = ridPenaltySet;
        }

        public void AddPenaltyBytes(int mapId, int penaltyBytes)
        {
            // A null set is created on first use, so every id counts once.
            if (m_RIDPenaltySet == null)
            {
                m_RIDPenaltySet = new HashSet<int>();
            }
            int mappedValue = (int)PenaltyBytesOptimizer.getArraybitUnmaskedMapId((UInt32)mapId);
            if (!m_RIDPenaltySet.Contains(mappedValue))
            {
                PenaltyBytes += penaltyBytes;
                m_RIDPenaltySet.Add(mappedValue);
            }
        }

    }
}
