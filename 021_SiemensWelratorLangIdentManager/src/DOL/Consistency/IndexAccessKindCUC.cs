/*
 * Drives the check of access kinds for index idents. CheckAndRepair runs an
 * UpdateAccessKindForIndexIdentsWorker over a repair helper bound to the ident manager, then asks
 * the helper whether inconsistencies were found. If so, it builds the detail text. With repair
 * set, it repairs, logs success and returns true; otherwise it logs a check error and returns
 * false.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    using IdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

    internal class IndexAccessKindCUC
    {
        private IIdentManagerConsistencyLogger m_ConsistencyLogger;
        private UpdateAccessKindForIndexIdentsWorker m_Worker;
        private IdentManagerForAccessKindRepair m_IdentManagerForAccessKind;

        public IndexAccessKindCUC(IdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }

            m_IdentManagerForAccessKind = new IdentManagerForAccessKindRepair(identManager);
            m_ConsistencyLogger = consistencyLogger;
        }

        public bool CheckAndRepair(bool repair)
        {
            m_Worker = new UpdateAccessKindForIndexIdentsWorker(m_IdentManagerForAccessKind);
            m_Worker.Do();

            if (m_IdentManagerForAccessKind.FoundInconsistencies())
            {
                // The details are built before Repair, so they describe the locations that the
                // repair replaces.
                var detailsString = m_IdentManagerForAccessKind.GetDetailedUpdateInfo();

                if (repair)
                {
                    m_IdentManagerForAccessKind.Repair();
                    m_ConsistencyLogger.LogRepairSuccess_AccessKindOfIndexIdents(detailsString);
                    return true;
                }
                else
                {
                    m_ConsistencyLogger.LogCheckError_AccessKindOfIndexIdents(detailsString);
                    return false;
                }
            }

            // Finding nothing to change counts as consistent in both modes.
            return true;
        }

        /// <summary>
        /// Usable only after CheckAndRepair, because the worker is created there and is null
        /// before.
        /// </summary>
        public string GetOverviewString()
        {
            return m_Worker.GetOverviewString();
        }
    }
}
