/*
 * Declares reads and updates of failsafe configuration data for a CPU: failsafe info, runtime
 * groups with their blocks, callers and communication, module infos, the overall signature, and
 * the number ranges for failsafe DB, FB and FC blocks. Most getters return bool and hand values
 * back through out parameters, so callers check the result before reading them. Runtime-group
 * calls can chain: each IFRuntimegroup from GetRuntimegroupInfos fits GetRuntimegroupCallers,
 * GetRuntimegroupBlocks and GetRuntimegroupCommunication, and that last result fits
 * GetRuntimegroupCommunicationBlock.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeData
   {
      IFailsafeInfo GetFailsafeInfo(IFCpu controllerTarget);

      bool GetAutomaticBlockNumbers(IFailsafeInfo failsafeInfo);

      IEnumerable<IFRuntimegroup> GetRuntimegroupInfos(IFCpu controllerTarget);

      List<System.Tuple<BlockClass, int>> GetRuntimegroupCallers(IFRuntimegroup runtimegroupInfo);

      /// <summary>
      /// Returns the main safety block, its instance DB and the calling blocks in one call, all
      /// through out parameters.
      /// </summary>
      bool GetRuntimegroupBlocks(IFRuntimegroup groupInfo,
                                  out IFCodeBlock safetyMain,
                                  out IFInstanceDataBlock safetyMainIDB,
                                  out List<IOfflineBlockBase> safetyCaller);

      List<IOfflineBlockBase> GetCallingOBs(IOfflineBlockBase block);

      /// <summary>
      /// Obsolete overload for an untyped core object; the attribute points to FOM, and the
      /// overload above takes a typed block.
      /// </summary>
      [System.Obsolete("use FOM")]
      List<IOfflineBlockBase> GetCallingOBs(ICoreObject block);

      void RemoveRuntimegroupInfo(IFRuntimegroup rtgInfo);

      IFRuntimegroupCommunication GetRuntimegroupCommunication(IFRuntimegroup rtgInfo);

      IDataBlock GetRuntimegroupCommunicationBlock(IFRuntimegroupCommunication rtgCommInfo);

      /// <summary>
      /// Obsolete untyped overload; the IProgrammableDevice overload below is the typed form.
      /// </summary>
      [System.Obsolete("Use FOM!")]
      IEnumerable<IFModule> GetModuleInfos(ICoreObject controllerTarget);

      IEnumerable<IFModule> GetModuleInfos(IProgrammableDevice controllerTarget);

      void RemoveModuleInfo(IFModule moduleInfo);

      /// <summary>
      /// Gives the signature back as a long through an out parameter, while IFailsafeConnection
      /// reports it as a uint.
      /// </summary>
      bool GetOverallSignature(IFCpu controllerTarget, out long signature);

      bool ResetOverallSignature(IFCpu controllerTarget);

      // --- Global F-Area functions

      bool GetFailsafeNumberArea(IFCpu controllerTarget, out int dbFrom, out int dbTo, out int fbFrom, out int fbTo, out int fcFrom, out int fcTo);

      /// <summary>
      /// Each of the six setters changes one bound of the DB, FB or FC range for the given CPU; the
      /// bulk getter above reads all six at once.
      /// </summary>
      bool SetFailsafeNumberAreaFbFrom(IFCpu controllerTarget, int fbFrom);

      bool SetFailsafeNumberAreaFbTo(IFCpu controllerTarget, int fbTo);

      bool SetFailsafeNumberAreaDbFrom(IFCpu controllerTarget, int dbFrom);

      bool SetFailsafeNumberAreaDbTo(IFCpu controllerTarget, int dbTo);

      bool SetFailsafeNumberAreaFcFrom(IFCpu controllerTarget, int fcFrom);

      bool SetFailsafeNumberAreaFcTo(IFCpu controllerTarget, int fcTo);

      /// <summary>
      /// Single-bound getters that match the setters above, each reporting success by its bool
      /// result.
      /// </summary>
      bool GetFailsafeNumberAreaFbFrom(IFCpu controllerTarget, out int fbFrom);

      bool GetFailsafeNumberAreaFbTo(IFCpu controllerTarget, out int fbTo);

      bool GetFailsafeNumberAreaDbFrom(IFCpu controllerTarget, out int dbFrom);

      bool GetFailsafeNumberAreaDbTo(IFCpu controllerTarget, out int dbTo);

      bool GetFailsafeNumberAreaFcFrom(IFCpu controllerTarget, out int fcFrom);

      bool GetFailsafeNumberAreaFcTo(IFCpu controllerTarget, out int fcTo);

      /// <summary>
      /// Picks by block class and returns the number through blockNr.
      /// </summary>
      bool GetNextFailsafeBlockNumber(IFCpu controllerTarget, BlockClass blockType, out int blockNr);

      bool GetVersionOfFailsafeSystemBlocks(IFCpu controller, out string versionString);
   }
}
