using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// The debug write access of a card, card reader or life list: they give no access to a
    /// running safety program, so nothing is written, no job is kept and a write tells the user
    /// so through the debug utilities.
    /// </summary>
    internal class FCardreaderAndLifelistWriteAccess : IFailsafeDebugWriteAccessProxy
    {
        private readonly IFDebugUtilities m_FDebugUtilities;

        internal FCardreaderAndLifelistWriteAccess(IFDebugUtilities fDebugUtilities)
        {
            if (fDebugUtilities == null)
                throw new ArgumentNullException(nameof(fDebugUtilities));

            m_FDebugUtilities = fDebugUtilities;
        }

        public ISafetyModeService GetSafetyModeService(ICoreObject cpu)
        {
            return null;
        }

        public void ResetFailsafeJobs(ICoreObject onlineTarget, IFailsafeEntry[] entryList, int jobID)
        {
        }

        public bool ModifyJobIdsContain(int jobId)
        {
            return false;
        }

        public void AddModifyJob(int jobId)
        {
        }

        public string AppendSimpleOperandDebugEntries(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, IOperand adress, TriggerMode triggerMode, IFailsafeModuledataInfo onlineModuleInfo)
        {
            m_FDebugUtilities.LogWarningIfLifelistOrCardreaderConnection(true);
            return null;
        }
    }
}
