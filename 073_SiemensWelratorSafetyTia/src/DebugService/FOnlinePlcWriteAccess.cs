/*
 * Wraps another IFailsafeDebugWriteAccessProxy and passes each of the five calls on to it
 * unchanged, returning its result. Any state, such as the modify job ids that AddModifyJob records
 * and ModifyJobIdsContain queries, lives in the wrapped instance, not here.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// The debug write access of a controller: hands every call to the write access the debug
    /// write access factory made for the offline controller.
    /// </summary>
    internal class FOnlinePlcWriteAccess : IFailsafeDebugWriteAccessProxy
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every call reaches the same wrapped
        /// instance.
        /// </summary>
        private readonly IFailsafeDebugWriteAccessProxy m_WriteAccess;

        internal FOnlinePlcWriteAccess(IFailsafeDebugWriteAccessProxy writeAccess)
        {
            // Rejecting null here means no forwarding member needs its own null check.
            if (writeAccess == null)
                throw new ArgumentNullException(nameof(writeAccess));

            m_WriteAccess = writeAccess;
        }

        public ISafetyModeService GetSafetyModeService(ICoreObject cpu)
        {
            return m_WriteAccess.GetSafetyModeService(cpu);
        }

        public void ResetFailsafeJobs(ICoreObject onlineTarget, IFailsafeEntry[] entryList, int jobID)
        {
            m_WriteAccess.ResetFailsafeJobs(onlineTarget, entryList, jobID);
        }

        /// <summary>
        /// Asks the wrapped instance, so the answer reflects only the job ids added through it.
        /// </summary>
        public bool ModifyJobIdsContain(int jobId)
        {
            return m_WriteAccess.ModifyJobIdsContain(jobId);
        }

        public void AddModifyJob(int jobId)
        {
            m_WriteAccess.AddModifyJob(jobId);
        }

        public string AppendSimpleOperandDebugEntries(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, IOperand adress, TriggerMode triggerMode, IFailsafeModuledataInfo onlineModuleInfo)
        {
            return m_WriteAccess.AppendSimpleOperandDebugEntries(onlineTarget, offlineTarget, entry, adress, triggerMode, onlineModuleInfo);
        }
    }
}
