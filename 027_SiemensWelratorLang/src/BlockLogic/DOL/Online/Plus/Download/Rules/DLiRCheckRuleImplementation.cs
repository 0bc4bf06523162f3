/*
 * Decides whether a pending download may run while the CPU keeps running, by applying independent
 * checks to the items held in the load context data. The constructor captures the load context,
 * its data, the offline target and the PLC scope, and later checks read only those fields. Each
 * check returns true to pass. On false, most checks write a message key into the caller's ref
 * string, some write an empty string, and others leave it untouched. Most checks filter
 * DownloadItems by item kind, CompareState or Action. Several checks act only when the scope is
 * Control and pass otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Symbols;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    /// <summary>
    /// No check method writes to a field after construction, so the checks can run in any order and
    /// any number of times on one instance.
    /// </summary>
    internal class DLiRCheckRuleImplementation
    {
        private IPlusLoadContext m_loadContext;
        /// <summary>
        /// Cached once from the context, so every check reads the same download items, offline
        /// model and online model.
        /// </summary>
        private IPlusLoadContextData m_loadContextData;
        private ICoreObject m_offlineTarget;
        private Siemens.Automation.DomainServices.ILoadConditionService m_loadConditionService;
        private OmspErrorHandling m_omsErrorHandling;
        /// <summary>
        /// Computed once from the offline target. The OB, overwrite, delete, event,
        /// delete-and-download and ES version checks act only when this equals Control, and return
        /// true for any other scope.
        /// </summary>
        private PlcScope m_PlcScope;

        /// <summary>
        /// Initializes a new instance of the <see cref="DLiRCheckRuleImplementation"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="offlineTarget">The offline target.</param>
        /// <param name="loadConditionService">The load condition service.</param>
        /// <param name="omsErrorHandling">The oms error handling.</param>
        public DLiRCheckRuleImplementation(IPlusLoadContext context, ICoreObject offlineTarget, Siemens.Automation.DomainServices.ILoadConditionService loadConditionService, OmspErrorHandling omsErrorHandling)
        {
            m_loadContext = context;
            m_loadContextData = context.LoadContextData;
            m_offlineTarget = offlineTarget;
            m_loadConditionService = loadConditionService;
            // The scope is fixed here, so a scope change on the target after construction is not
            // seen by this instance.
            m_PlcScope = OnlineUtilities.GetPlcScope(m_offlineTarget);
            m_omsErrorHandling = omsErrorHandling;
        }

        /// <summary>
        /// Checks the MDD.
        /// </summary>
        /// <param name="stopModulMessageID">Message which is displayed by stop modul</param>
        internal bool CheckMDD(ref string stopModulMessageID)
        {
            // Fails when DownloadInRun is zero or negative, and leaves the caller's message
            // unchanged in that case.
            if (!CheckCpuDLiRCapability())
            {
                return false;
            }
            // Counts only block items that are new, modified or deleted. Events and other item
            // kinds do not use up the allowance.
            IEnumerable<IPlusDownloadItem> modifiedBlocks = from block in m_loadContextData.DownloadItems.Values
                                                            where block is PlusLoadContextData.PlusDownloadBlock && (block.CompareState == PlusDownloadCompareState.New ||
                                                            block.CompareState == PlusDownloadCompareState.Modified || block.CompareState == PlusDownloadCompareState.Deleted)
                                                            select block;
            // DownloadInRun acts as the upper limit on changed blocks. For example, with
            // DownloadInRun 3 and four changed blocks, 3 < 4 fails with NumExceeded, while exactly
            // three changed blocks pass. Count() enumerates the deferred query here.
            if (m_loadContextData.MddServiceDownload.DownloadInRun < modifiedBlocks.Count())
            {
                stopModulMessageID = "BL_StopModul_NumExceeded";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the hooks for DLiR.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckHooksForDLiR(ref string stopModulMessageID)
        {
            // If no hook list is returned, the alarm services hook is never loaded and the check
            // passes.
            List<IIECPLOnlineExtensionHook> onlineExtensionHooks = OnlineUtilities.GetAllOnlineExtensionHooks(m_loadContext.WorkingContext, m_offlineTarget);
            if (onlineExtensionHooks != null)
            {
                // The connector is loaded by name through the DlcManager. The 'as' cast yields
                // null when the loaded object does not implement the hook interface, and then
                // nothing is added.
                IIECPLOnlineExtensionHook alarmServicesHook = m_loadContext.WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
                if (alarmServicesHook != null)
                {
                    onlineExtensionHooks.Add(alarmServicesHook);
                }
                foreach (IIECPLOnlineExtensionHook hook in onlineExtensionHooks)
                {
                    // The first hook that asks for a download in stop ends the loop. Null entries
                    // are skipped. The message is set to empty rather than to a specific key.
                    if (hook != null && hook.RequireDownloadInStop(m_offlineTarget, m_loadContext.LoadConnection.ClientSession))
                    {
                        stopModulMessageID = string.Empty;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the blocks to download.
        /// </summary>
        /// <param name="stopModulMessageID">Message which is displayed by stop modul</param>
        internal bool CheckBlocksToDownload(ref string stopModulMessageID)
        {
            // Only blocks that are new in this download are examined here. Modified blocks are
            // covered by the overwrite check.
            IEnumerable<IPlusDownloadItem> newBlocks = from block in m_loadContextData.DownloadItems.Values
                                                       where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.New
                                                       select block;

            foreach (IPlusDownloadItem blockContext in newBlocks)
            {
                ICoreObject fbPlus = m_loadContextData.OfflineModel.GetOfflineObject(blockContext.Id);
                // A missing offline object or a missing general attribute set yields null, and
                // that item is skipped instead of failing the check.
                IGeneralBlockSourceData general = (fbPlus == null ? null : fbPlus.GetAttributeSet(typeof(IGeneralBlockSourceData), false)) as IGeneralBlockSourceData;

                // Under Control scope, a single new OB is enough to fail the whole check.
                if (general != null && m_PlcScope == PlcScope.Control && (general.BlockType == BlockType.OB))
                {
                    stopModulMessageID = "BL_StopModul_OB_DL";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Checks the type of the blocks to overwrite.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckBlocksToOverwrite(ref string stopModulMessageID)
        {
            if (m_PlcScope == PlcScope.Control)
            {
                // Despite the variable name, this selects every modified block, whatever its type.
                // Type-specific decisions happen inside the loop.
                IEnumerable<IPlusDownloadItem> fboDBs = from block in m_loadContextData.DownloadItems.Values
                                                        where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.Modified
                                                        select block;
                IDatablockChecker checker = new DatablockChecker();

                foreach (IPlusDownloadItem blockContext in fboDBs)
                {
                    ICoreObject fboDB = m_loadContextData.OfflineModel.GetOfflineObject(blockContext.Id);
                    if (fboDB != null)
                    {
                        // If no online counterpart is found, the structure timestamp test below is
                        // skipped, but the type tests still run on the offline object.
                        Siemens.Automation.OMSPlus.Managed.Object onlineObject = m_loadContextData.OnlineModel.GetOnlineObject(blockContext.Id as OnlineRid);

                        // The first failure decides the message: a changed DB structure timestamp
                        // is reported before any UDT test.
                        if (fboDB != null && onlineObject != null && checker.HasDBStructureModifiedTimeChanged(m_loadContext, fboDB, onlineObject))
                        {
                            stopModulMessageID = "BL_StopModul_DB_Interface";
                            return false;
                        }
                        // UDTs pass only when their interface timestamp matches the online object,
                        // as traced in CheckUDTInterfaceModifiedTime.
                        if (fboDB.GetObjectType().IsTypeOf(UserTypeData.FullName) && !CanUDTLoadinRun(fboDB))
                        {
                            stopModulMessageID = "BL_StopModul_UDT";
                            return false;
                        }
                        // Modified FB templates and system data types always fail, and the
                        // caller's message keeps whatever value it had on entry.
                        if (fboDB.GetObjectType().IsTypeOf(FunctionBlockTemplateData.FullName) || fboDB.GetObjectType().IsTypeOf(SystemDatatypeData.FullName))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the type of the blocks to delete.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckBlocksToDelete(ref string stopModulMessageID)
        {
            if (m_PlcScope == PlcScope.Control)
            {
                // Selection here is by Action rather than CompareState, so both plain online
                // deletions and delete-then-load items are included.
                IEnumerable<IPlusDownloadItem> obs = from obj in m_loadContextData.DownloadItems.Values
                                                     where (obj.Action == PlusDownloadAction.DeleteOnline || obj.Action == PlusDownloadAction.DeleteModifyOnlineAndLoad) &&
                                                                                                                                obj is PlusLoadContextData.PlusDownloadBlock
                                                     select obj;
                foreach (IPlusDownloadItem deletedBlock in obs)
                {
                    // The block class is derived from the numeric RID in the item's Id alone,
                    // without looking up an offline object.
                    BlockClass blockType = OmsPlusBlockUtilities.GetClassRIDBlockType((uint)(OnlineRid)deletedBlock.Id);
                    if (blockType == BlockClass.OB)
                    {
                        stopModulMessageID = "BL_StopModul_OB_Del";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for different events.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckDifferentEvents(ref string stopModulMessageID)
        {
            if (m_PlcScope == PlcScope.Control)
            {
                IEnumerable<IPlusDownloadItem> eventsToModify = from eventItem in m_loadContextData.DownloadItems.Values
                                                                where eventItem is PlusLoadContextData.PlusDownloadEvent && eventItem.CompareState == PlusDownloadCompareState.Modified
                                                                select eventItem;
                // Under Control scope, any modified event fails the check. Any() stops at the
                // first match, and no message key is written.
                return !eventsToModify.Any();
            }
            return true;
        }

        /// <summary>
        /// Checks for delete and download in the same action.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckDeleteAndDownload(ref string stopModulMessageID)
        {
            if (m_PlcScope == PlcScope.Control)
            {
                // Any delete-and-load item whose object still exists in the offline model fails
                // with Block_Num. Items without an offline object are ignored.
                foreach (IPlusDownloadItem deleteAndDownloadItem in m_loadContextData.GetItems(PlusDownloadAction.DeleteModifyOnlineAndLoad))
                {
                    ICoreObject fboObject = m_loadContextData.OfflineModel.GetOfflineObject(deleteAndDownloadItem.Id);
                    if (fboObject != null)
                    {
                        stopModulMessageID = "BL_StopModul_Block_Num";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the ES version of the PLC.
        /// </summary>
        /// <param name="stopModulMessageID">The stop modul message ID.</param>
        internal bool CheckESVersion(ref string stopModulMessageID)
        {
            if (m_PlcScope == PlcScope.Control)
            {
                // The message is cleared first, so both failure paths below report an empty
                // message.
                stopModulMessageID = string.Empty;
                // The buffer is filled by GetESVersion, and only its first four bytes are compared
                // below.
                byte[] esVersion = new byte[8];
                Version compatibilityVersion = InternalUtilities.GetCompatibilityVersion(m_loadContext.LoadConnection.OfflineTarget);

                // A failed read of the version from the client session fails the check without
                // comparing anything.
                if (OmsPlusBlockUtilities.GetESVersion(m_loadContext.LoadConnection.ClientSession, ref esVersion).Failed)
                {
                    return false;
                }

                if (esVersion[0] != Convert.ToByte(compatibilityVersion.Major) || esVersion[1] != Convert.ToByte(compatibilityVersion.Minor)
                  || esVersion[2] != Convert.ToByte(compatibilityVersion.Build) || esVersion[3] != Convert.ToByte(compatibilityVersion.Revision))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the download if WEB DB is present 
        /// </summary>
        /// <param name="stopModulMessageID">Message which is displayed by stop modul</param>
        /// <returns>bool</returns>
        internal bool CheckDownloadForNoWebDb(ref string stopModulMessageID)
        {
            // Selects every modified block, then narrows inside the loop to data blocks of type
            // DI_Enumeration.
            IEnumerable<IPlusDownloadItem> fboDBs = from block in m_loadContextData.DownloadItems.Values
                                                    where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.Modified 
                                                    select block;
            // Cleared before the loop, so a failure returns an empty message and a pass leaves it
            // empty as well.
            stopModulMessageID = string.Empty;
            foreach (IPlusDownloadItem blockContext in fboDBs)
            {
                ICoreObject fboDB = m_loadContextData.OfflineModel.GetOfflineObject(blockContext.Id);
                IGeneralBlockSourceData general = (fboDB == null ? null : fboDB.GetAttributeSet(typeof(IGeneralBlockSourceData), false)) as IGeneralBlockSourceData;
                if (general != null && general.BlockType == BlockType.DataBlock)
                {
                    IGeneralDataBlockSourceData generalDB = fboDB.GetAttributeSet(typeof(IGeneralDataBlockSourceData), false) as IGeneralDataBlockSourceData;
                    if (generalDB != null && generalDB.Type == Siemens.Welrator.Lang.Model.Blocks.DatablockType.DI_Enumeration)
                    {
                        VelvoTroHeaderData plcHeader = fboDB.GetAttributeSet(typeof(VelvoTroHeaderData), false) as VelvoTroHeaderData;
                        // A DI_Enumeration DB fails both when it has no header attribute set and
                        // when its header family is "WEB".
                        if (plcHeader == null || plcHeader.HeaderFamily == "WEB")
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the modification of IPO or LookAhead event data
        /// </summary>
        /// <param name="stopModuleMessageId">stop module message Id</param>
        internal bool CheckEventDataModification(ref string stopModuleMessageId)
        {
            // Unlike the other checks, this one requires a non-null string on entry and then
            // clears it before evaluating.
            if (stopModuleMessageId == null)
            {
                throw new ArgumentNullException(nameof(stopModuleMessageId));
            }
            stopModuleMessageId = string.Empty;
            // The name test looks up the offline object for each modified event. Only events whose
            // object is named IpoEventData or LookAheadEventData count.
            IEnumerable<IPlusDownloadItem> modifiedEvents = from eventItem in m_loadContextData.DownloadItems.Values
                                                            where eventItem is PlusLoadContextData.PlusDownloadEvent &&
                                                                  eventItem.CompareState == PlusDownloadCompareState.Modified &&
                                                                  (m_loadContextData.OfflineModel.GetOfflineObject(eventItem.Id).GetName() == "IpoEventData" ||
                                                                  m_loadContextData.OfflineModel.GetOfflineObject(eventItem.Id).GetName() == "LookAheadEventData")
                                                            select eventItem;
            // The deferred query runs only here, and Any() stops at the first matching event.
            return !modifiedEvents.Any();
        }

        /// <summary>
        /// Check for CPU DLIR capability
        /// </summary>
        private bool CheckCpuDLiRCapability()
        {
            // Any positive DownloadInRun value counts as capable. The same value is reused as the
            // block-count limit in CheckMDD.
            return  m_loadContextData.MddServiceDownload.DownloadInRun > 0;
        }

        /// <summary>
        /// Throws on null or on a non-UDT object. CheckBlocksToOverwrite tests the UDT type before
        /// calling, so the guards hold there. The result is exactly that of
        /// CheckUDTInterfaceModifiedTime.
        /// </summary>
        private bool CanUDTLoadinRun(ICoreObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }
            if (!iecplObject.GetObjectType().IsTypeOf(UserTypeData.FullName))
            {
                throw new ArgumentException("iecplObject has wrong type");
            }

            if (!CheckUDTInterfaceModifiedTime(iecplObject))
            {
                return false;
            }
            return true;
        }

        private bool CheckUDTInterfaceModifiedTime(ICoreObject iecplObject)
        {
            Siemens.Automation.OMSPlus.Managed.Object onlineObject = null;

            // Without the online PLC program or its guarded object, no online lookup is possible,
            // and the UDT is treated as not loadable in run.
            if (m_loadContextData.OnlineModel.PLCProgram == null || m_loadContextData.OnlineModel.PLCProgram.ObjectGuarded == null)
            {
                return false;
            }
            // A UDT without a business logic block fails before any online lookup is made.
            IIECPLObject businessLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(iecplObject) as IIECPLObject;
            if (businessLogic == null)
            {
                return false;
            }
            // The block RID from the RID service is the key for finding the matching online
            // object.
            uint rid = (uint)m_loadContext.RidService.GetBlockRid(iecplObject);
            Error error = m_loadContextData.OnlineModel.PLCProgram.ObjectGuarded.GetObjectFromID(rid, ref onlineObject);
            // A missing online object fails the check when the lookup reports success.
            if (onlineObject == null && error.Succeeded)
            {
                return false;
            }
            if (error.Succeeded)
            {
                // The online interface timestamp is read through a numeric attribute id that is
                // passed straight to the utility.
                DateTime interfaceModifiedOnlineTimestamp = OmsPlusBlockUtilities.GetTimestampAttribute(onlineObject, 2543u);

                ITimestampData udtTimestamp = iecplObject.GetAttributeSet(typeof(ITimestampData)) as ITimestampData;
                if (udtTimestamp == null)
                {
                    return false;
                }

                // DateTime.CompareTo compares ticks, so any difference, however small, between the
                // offline and online interface timestamps fails the check.
                if (udtTimestamp.InterfaceModified.CompareTo(interfaceModifiedOnlineTimestamp) != 0)
                {
                    return false;
                }
            }
            else if (error.Failed)
            {
                // This error code is treated as a pass without showing anything. Every other
                // failed lookup is shown through m_omsErrorHandling and then fails.
                if ((int)error.Code == -12)
                {
                    return true;
                }
                m_omsErrorHandling.ShowError(error, null, false, null);
                return false;
            }
            // Reached after a successful lookup that found the online object and matching
            // interface timestamps.
            return true;
        }
    }
}
