/*
 * Declares debug write operations on failsafe entries: getting a CPU's safety-mode service,
 * resetting failsafe jobs for a job ID, recording modify job IDs and appending debug entries for a
 * simple operand.
 */
using DRAPI;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using DRAPI = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DRAPI;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeDebugWriteAccessProxy
   {
      ISafetyModeService GetSafetyModeService(ICoreObject cpu);
      void ResetFailsafeJobs(ICoreObject onlineTarget, IFailsafeEntry[] entryList, int jobID);
      /// <summary>
      /// Pairs with AddModifyJob: one tests whether a job ID is recorded as a modify job, the other
      /// records it.
      /// </summary>
      bool ModifyJobIdsContain(int jobId);
      void AddModifyJob(int jobId);
      string AppendSimpleOperandDebugEntries(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, IOperand adress, TriggerMode triggerMode, IFailsafeModuledataInfo onlineModuleInfo);
   }
}
