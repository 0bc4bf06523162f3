using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Disposable, so dispose it after use; event registrations return cookies, and each must go
    /// back to the matching UnRegister method.
    /// </summary>
    public interface IRseBlockService : IDisposable
    {
        void Init(System.IServiceProvider serviceProvider);

        /// <summary>
        /// Check if the rse block functioncalls are modified after last compile
        /// </summary>
        bool CheckIfBlocksAreModified(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcObject, IRseSettingsProxy rseSettings);

        /// <summary>
        /// Check if the rse block are deleted after last compile
        /// </summary>
        bool CheckIfBlocksAreDeleted(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcObject, IRseSettingsProxy rseSettings);

        /// <summary>
        /// validates the rse block functioncalls in a station or central
        /// </summary>
        bool ValidateRseBlockNumbersAndNames(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject, out RseSection rseSection);

        /// <summary>
        /// Deletes the all rse block functioncalls with the Know How Protection Attribute
        /// </summary>
        bool DeleteKnowhowRseBlocks(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject);

        /// <summary>
        /// Deletes the all rse block functioncalls
        /// </summary>
        bool DeleteRseBlocks(IRSECoreObject plcCoreObject);

        /// <summary>
        /// Update block data for Instancedata
        /// </summary>
        bool UpdateBlockData(IRseInstanceData instanceData, System.Collections.Generic.List<IDataBlock> globalDBs, string ob85Name, System.Collections.Generic.List<Int32> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy);

        /// <summary>
        /// Returns a list of the existing OBs
        /// </summary>
        System.Collections.Generic.IList<Int32> GetListOfExistingOBNumbers(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject);

        /// <summary>
        /// With onlyGlobalDBsInUse set, only global DBs in use are returned, otherwise all of them.
        /// </summary>
        IList<int> GetSfmGlobalDBList(IRSEIecplFacade rseIecplFacade, bool onlyGlobalDBsInUse, IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings);

        /// <summary>
        /// Keep the returned cookie; it is the only handle UnRegisterFromBlockAddedEvents accepts.
        /// </summary>
        ICookie RegisterForBlockAddedEvents(IRSECoreObject cpuCoreObject, EventHandler handler);

        /// <summary>
        /// Keep the returned cookie and pass it to UnRegisterFromBlockDeletedEvents.
        /// </summary>
        ICookie RegisterForBlockDeletedEvents(IRSECoreObject cpuCoreObject,
            EventHandler handler);

        /// <summary>
        /// Registers the event handler for changing blocks
        /// </summary>
        ICookie RegisterForBlockChangedEvents(IRSECoreObject plcCoreObject, EventHandler eventHandler,
            RseBlockClassType rseBlockClassType);

        /// <summary>
        /// Each cookie belongs to the Register method that returned it; pass it only to the
        /// matching UnRegister method.
        /// </summary>
        void UnRegisterFromBlockAddedEvents(ICookie cookie);
        void UnRegisterFromBlockDeletedEvents(ICookie cookie);
        void UnRegisterFromBlockChangedEvents(ICookie cookie);

        /// <summary>
        /// Returns a list of all rse DBs for a instance data
        /// </summary>
        List<IDataBlock> GetGlobalDbBlocks(IRseInstanceData instanceData, List<Int32> UsedSharedDBNumbers);

        /// <summary>
        /// Called with the facade, the PLC and the settings for the DB with number 127.
        /// </summary>
        void SetDB127SchonVorhanden(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject,
            IRseSettingsProxy settingsProxy);

        /// <summary>
        /// Checks a block name against maxBlockNameLength and the block and DB type; on false,
        /// errorInfo holds the reason.
        /// </summary>
        bool ValidateBlockName(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy,
            IRSECoreObject cpuCoreObject,
            String blockName, int maxBlockNameLength, RseBlockClassType blockType, DBType dbType, out ErrorInfo errorInfo);

        /// <summary>
        /// Checks a block number for the given block and DB type; on false, errorInfo holds the
        /// reason.
        /// </summary>
        bool ValidateBlockNumber(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy,
            IRSECoreObject cpuCoreObject,
            int blockNumber, RseBlockClassType rseBlockClassType, DBType dbType, out ErrorInfo errorInfo);

        /// <summary>
        /// Looks up the name of the block of the given type and number; problems are reported
        /// through errorInfo.
        /// </summary>
        string GetBlockNameForNumber(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuObject, int blockNumber, RseBlockClassType blockType, out ErrorInfo errorInfo);

        void SetKnowHowProtectionForDBBlock(IRSEIecplFacade rseIecplFacade, object generatedBlock);
        /// <summary>
        /// Takes the CPU as a plain object; DB 127 is handled only if it exists and is out of date.
        /// </summary>
        void SetHeaderNameAndCompileDB127IfExistAndOutOfDate(IRSEIecplFacade rseIecplFacade,
            object cpuObject);

        /// <summary>
        /// GenerateTADB and DeleteTADB form a pair; generation is driven by the instance data and
        /// deletion by the settings.
        /// </summary>
        void GenerateTADB(IWorkingContext workingContext,
                          object cpuObject,
                          IRseInstanceData instanceData,
                          IFeedbackLog compileOutputLog);

        void DeleteTADB(IWorkingContext workingContext,
                        object cpuObject,
                        IRseSettingsProxy settingsProxy,
                        IFeedbackLog compileOutputLog);
    }
}
