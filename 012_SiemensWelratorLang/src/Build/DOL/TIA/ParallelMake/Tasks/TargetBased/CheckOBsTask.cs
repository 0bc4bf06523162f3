/*
 * Validates the OB-class blocks of the whole target and reports conflicts as errors or warnings.
 * Execute filters the container to OB blocks and hands them to CheckObInstances, which runs four
 * checks per block in one pass: duplicate AllowedPIP numbers, conflicting synchronous-cycle
 * settings per IO system, hardware-interrupt OBs without an event, and counting of OB type
 * instances. The two lookup tables live only for one call. The instance counts are kept in a field
 * so that CheckPlusObTypeInstances can compare them, after the loop, with the limits from the MDD
 * service. Failure is reported through Success, but the make is never aborted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Hierarchy;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class CheckOBsTask : IGlobalNonModifyingMakeTask
    {
        private readonly IBlockCompileSupportForward m_BlockCompileSupportForward;
        private readonly Func<uint, string> m_GetPipNameFromSystemConstants;
        private readonly IMDDService m_MDD;
        /// <summary>
        /// Instance count per shortened OB type name. It is rebuilt on every CheckObInstances call,
        /// filled by CollectObTypeInstances and read afterwards by CheckPlusObTypeInstances, so
        /// those two calls must run in that order.
        /// </summary>
        private PEDictionary<string, int> m_ObTypeInstances;

        public TaskPriority Priority { get; }

        public CheckOBsTask(TaskPriority priority, 
            IBlockCompileSupportForward blockCompileSupportForward, 
            Func<uint, string> getPipNameFromSystemConstants,
            IMDDService mdd)
        {
            Priority = priority;
            m_BlockCompileSupportForward = blockCompileSupportForward ?? throw new ArgumentNullException(nameof(blockCompileSupportForward));
            m_GetPipNameFromSystemConstants = getPipNameFromSystemConstants ?? throw new ArgumentNullException(nameof(getPipNameFromSystemConstants));
            m_MDD = mdd ?? throw new ArgumentNullException(nameof(mdd));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            // Only validates the argument; nothing is prepared here, because the instance table is
            // rebuilt in each Execute.
            if (context == null) throw new ArgumentNullException(nameof(context));

            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // A block whose IECPLObject is null becomes a null entry, which CheckObInstances
            // skips.
            var success = CheckObInstances(context,
                blockContainer.AllBlocks.Where(block => block.BlockClass == BlockClass.OB).Select(block => (IPlusCodeBlock)block.IECPLObject));
            // A failed check only marks the result unsuccessful; AbortMake stays false, so the
            // make continues.
            return new MakeTaskResult { Success = success, AbortMake = false };
        }

        private bool CheckObInstances(IMakeContext context, IEnumerable<IPlusCodeBlock> obInstances)
        {
            var success = true;
            if (obInstances == null) throw new ArgumentNullException(nameof(obInstances));

            var generalLogger = context.Logger;

            // Both tables keep the first OB seen for each key. Later OBs with the same key are
            // compared against that first one, so the block named as the duplicate is the earlier
            // one.
            var pipObHt = new PEDictionary<uint, ICodeBlock>();
            var syncCycleObHt = new PEDictionary<uint, IPlusCodeBlock>();

            m_ObTypeInstances = new PEDictionary<string, int>();

            foreach (var obBlock in obInstances)
            {
                // Entries with a null block or without a core object are skipped with no message.
                if (obBlock?.CoreObject != null)
                {
                    var obName = obBlock.Name;

                    // Using &= rather than && keeps every check running for every OB even after a
                    // failure, so all problems are reported in one make.
                    success &= CheckForPipDuplicates(obBlock, pipObHt, generalLogger, obName);
                    success &= CheckSyncCycleEvents(obBlock, syncCycleObHt, generalLogger, obName);
                    // This check only logs warnings, so it does not affect success.
                    CheckHardwareProcessInterruptEvents(obBlock, generalLogger, obName);
                    CollectObTypeInstances(obBlock.Subtype);
                }
            }

            // Runs after the loop because the instance limits need the complete counts over all
            // OBs.
            success &= CheckPlusObTypeInstances(generalLogger);

            return success;
        }

        private bool CheckForPipDuplicates(IPlusCodeBlock obBlock, PEDictionary<uint, ICodeBlock> pipObHt, IParallelMakeLogger blockLogger, string obName)
        {
            var success = true;

            // A null adapter means the block has no AllowedPIP property, so it is not checked.
            var propertyAdapter = obBlock.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.AllowedPIP");
            if (propertyAdapter != null)
            {
                var pipNumber = (uint)propertyAdapter.PropertyValue;
                // The values 0 and 0xffff are left out of the duplicate check, so any number of
                // OBs may carry them.
                if (pipNumber != 0 && 0xffff != pipNumber)
                {
                    if (pipObHt.TryGetValue(pipNumber, out var dupOb))
                    {
                        // duplicate pip number
                        var pipName = m_GetPipNameFromSystemConstants(pipNumber);
                        // Falls back to the decimal number when the system constants give no name.
                        // The message names both the current OB and the OB that first claimed the
                        // number.
                        blockLogger.LogGeneralError(
                            "FeedbackBlocklogic",
                            "BL_OB_PIP_DUPLICATE",
                            new Automation.CommonServices
                                .MessageCellParameters(new BlockLocationNavigator(obBlock, null),
                                    new object[] {pipName ?? pipNumber.ToString(), obName, dupOb.Name}));
                        success = false;
                    }
                    else
                    {
                        // Only the first OB per number is stored, so three OBs sharing one number
                        // yield two errors, each naming the first OB.
                        pipObHt.Add(pipNumber, obBlock);
                    }
                }
            }
            return success;
        }

        private bool CheckSyncCycleEvents(IPlusCodeBlock obBlock, PEDictionary<uint, IPlusCodeBlock> ioSysSyncCycleEventObHt, IParallelMakeLogger generalLogger, string obName)
        {
            var success = true;

            // This is null when the OB has no synchronous-cycle event data or no event manager is
            // available. Such OBs skip this whole check, including the IO system test.
            var syncCycleData = GetEventDataFromOB<ISynchronousCycleEventData>(obBlock, SynchronousCycleEventData.FullName);
            if (syncCycleData != null)
            {
                // Keyed by IO system number: the first OB for a system becomes the reference, and
                // each later OB is compared with it.
                if (ioSysSyncCycleEventObHt.TryGetValue(syncCycleData.IOsystemNumber, out var iosyskDups))
                {
                    // search for duplicate sync cycle event ios systems
                    var iosysDupsSyncCycleData = GetEventDataFromOB<ISynchronousCycleEventData>(iosyskDups, SynchronousCycleEventData.FullName);
                    // First mismatch: one OB uses the automatic minimum and the other does not.
                    if (syncCycleData.AutomaticMinimum != iosysDupsSyncCycleData.AutomaticMinimum)
                    {
                        // error ISOCHRON parameters of sync cycle event IO system obs are different                        
                        var locationNavigator = new BlockLocationNavigator(obBlock);
                        var msgParams = new Automation.CommonServices.MessageCellParameters(locationNavigator, new object[]
                        {
                            new Automation.Basics.MultiLanguageString(@"AutomaticMinimum", "Siemens.Simatic.Lang.BlockLogic",
                                @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames"),
                            obName,
                            iosyskDups.Name
                        });
                        generalLogger.LogGeneralError("FeedbackBlocklogic", "BL_OB_ISOCHRON_PARAMETER_MISMATCH", msgParams);
                        success = false;
                    }

                    //#are the ISOCHRON delaytimes the same ?
                    if (!syncCycleData.AutomaticMinimum && !iosysDupsSyncCycleData.AutomaticMinimum && syncCycleData.TCA_Start != iosysDupsSyncCycleData.TCA_Start)
                    {
                        // error duplicate ISOCHRON delaytimes
                        var locationNavigator = new BlockLocationNavigator(obBlock);
                        // Delay times are compared only when both OBs have the automatic minimum
                        // turned off. All three mismatches share one message id, and the
                        // property-name cell tells them apart.
                        var msgParams = new Automation.CommonServices.MessageCellParameters(locationNavigator, new object[]
                        {
                            new Automation.Basics.MultiLanguageString(@"DelayTimeName", "Siemens.Simatic.Lang.BlockLogic",
                                @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames"),
                            obName,
                            iosyskDups.Name
                        });
                        generalLogger.LogGeneralError("FeedbackBlocklogic", "BL_OB_ISOCHRON_PARAMETER_MISMATCH", msgParams);
                        success = false;
                    }

                    //#are the ISOCHRON applcycles the same
                    var applCycle1 = obBlock.GetExpandoDataRaw("SyncCycleObApplCycle", 0f);
                    var applCycle2 = iosyskDups.GetExpandoDataRaw("SyncCycleObApplCycle", 0f);
                    if (applCycle1 != applCycle2)
                    {
                        // error duplicate ISOCHRON application cycles
                        var locationNavigator = new BlockLocationNavigator(obBlock);
                        var msgParams = new Automation.CommonServices.MessageCellParameters(locationNavigator, new object[]
                        {
                            new Automation.Basics.MultiLanguageString(@"ApplicationCycleName", "Siemens.Simatic.Lang.BlockLogic",
                                @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames"),
                            obName,
                            iosyskDups.Name
                        });
                        generalLogger.LogGeneralError("FeedbackBlocklogic", "BL_OB_ISOCHRON_PARAMETER_MISMATCH", msgParams);
                        success = false;
                    }
                }
                else
                {
                    // Stored only when no OB for this IO system has been seen yet.
                    ioSysSyncCycleEventObHt.Add(syncCycleData.IOsystemNumber, obBlock);
                }

                // Checked for every OB that has synchronous-cycle data, including the first OB for
                // an IO system.
                if (!m_BlockCompileSupportForward.IsIoSystemCarrierDataAssigned(obBlock))
                {
                    var blockLocationNavigator = new BlockLocationNavigator(obBlock);
                    var msg_cell = new Automation.CommonServices.MessageCellParameters(blockLocationNavigator, new object[] { obName });
                    generalLogger.LogGeneralError("FeedbackBlocklogic", "BL_OB_WITHOUT_IO_SYSTEM", msg_cell);
                    success = false;
                }
            }

            return success;
        }

        private void CollectObTypeInstances(string obTypename)
        {
            // Shortens a subtype to its type key. The text up to and including the first dot is
            // dropped, and unless the rest starts with SMC. it is cut at the next dot. For
            // example, OB.HWProcessInterruptExtended gives HWProcessInterruptExtended, while a
            // subtype without any dot is not counted at all.
            var idx = obTypename.IndexOf('.');
            if (idx < 0)
            {
                return;
            }

            obTypename = obTypename.Substring(idx + 1);

            if (!obTypename.StartsWith(@"SMC."))
            {
                idx = obTypename.IndexOf('.');
                // Because the test is idx > 0, a remainder that starts with a dot is also left
                // unchanged.
                if (idx > 0)
                {
                    obTypename = obTypename.Substring(0, idx);
                }
            }

            // The first occurrence of a name starts its count at 1, and later ones increment it.
            if (!m_ObTypeInstances.ContainsKey(obTypename))
            {
                m_ObTypeInstances.Add(obTypename, 1);
            }
            else
            {
                m_ObTypeInstances[obTypename]++;
            }
        }

        private static void CheckHardwareProcessInterruptEvents(IPlusCodeBlock obBlock, IParallelMakeLogger generalLogger, string obName)
        {
            var suptype = obBlock.Subtype;
            // Only these two subtypes are checked. The warning fires when the core object has no
            // HandledEvent link.
            if (suptype == "OB.HWProcessInterrupt" || suptype == "OB.HWProcessInterruptExtended")
            {
                // HW_Interrupt OB has no event assigned
                if (obBlock.CoreObject.GetLinkCount(Automation.DomainModel.ControllerEventHandlerData.HandledEvent) == 0)
                {
                    var locationNavigator = new BlockLocationNavigator(obBlock);
                    var msgParams = new Automation.CommonServices.MessageCellParameters(locationNavigator, new object[] { obName });
                    generalLogger.LogGeneralWarning("FeedbackBlocklogic", "BL_HW_OB_WITH_NO_EVENTS", msgParams);
                }
            }
        }

        private bool CheckPlusObTypeInstances(IParallelMakeLogger generalLogger)
        {
            var success = true;
            // Holds related type names already added to an earlier type's count. When such a name
            // comes up later in the loop, it is skipped instead of being checked on its own.
            var alreadyCounted = new List<string>();
            foreach (var obTypename in m_ObTypeInstances.Keys)
            {
                // prevent from incorrect checking of instances of the same ob type although instances of related ob type exist (EXECUTOR and PLUSDECSWITCH in LE 16/17)
                if (!alreadyCounted.Contains(obTypename))
                {
                    // Types that the MDD service returns as null are skipped with no message.
                    var obType = m_MDD.OBTypes[obTypename];
                    if (obType != null)
                    {
                        // in case of done obType also get instances of related obTypes
                        var instanceCount = m_ObTypeInstances[obTypename];
                        // Related types listed in MaxInstRefs share one limit. For example, 2
                        // instances of this type plus 1 of a related type give 3, which is checked
                        // against this type's MaximumInstances.
                        if (obType.MaxInstRefs.Count > 0) // have related ob types been used ?
                        {
                            // get number of instances of each of related ob types ...
                            foreach (var relatedObTypename in obType.MaxInstRefs)
                            {
                                if (m_ObTypeInstances.TryGetValue(relatedObTypename, out var relatedInstanceCount))
                                {
                                    // ... and count them as instances of this ob
                                    instanceCount += relatedInstanceCount;
                                    alreadyCounted.Add(relatedObTypename);
                                }
                            }
                        }

                        // in case of number exceeds
                        if (instanceCount > obType.MaximumInstances)
                        {
                            // compose report string
                            var sioName = obType.DisplayName.StartsWith(@"MC-") ? obType.DisplayName.Replace(@"MC-", @"MC_") : obType.DisplayName;
                            // The display name has every MC- replaced by MC_. It is then joined
                            // with each related type's name by " / ", whether or not that related
                            // type had any instances.
                            if (obType.MaxInstRefs.Count > 0)
                            {
                                // append names of each of related ob types
                                foreach (var relatedObTypename in obType.MaxInstRefs)
                                {
                                    var relatedCoreType = m_MDD.OBTypes[relatedObTypename];
                                    var relatedSioName = relatedCoreType.DisplayName.StartsWith(@"MC-") ? relatedCoreType.DisplayName.Replace(@"MC-", @"MC_") : relatedCoreType.DisplayName;
                                    sioName += @" / " + relatedSioName;
                                }
                            }
                            // No location navigator is given, since the limit applies across
                            // blocks. The cells carry the limit and the composed type names.
                            var msg_cell = new Automation.CommonServices.MessageCellParameters(null, new object[]
                            {
                                    obType.MaximumInstances,
                                    sioName
                            });
                            // and error
                            generalLogger.LogGeneralError("FeedbackBlocklogic", "BL_INSTANCES_EXCEEDED", msg_cell);
                            success = false;
                        }
                    }
                }

            }
            return success;
        }

        private static TEventData GetEventDataFromOB<TEventData>(IPlusCodeBlock codeBlock, string fullEventName) where TEventData : class, Automation.ObjectFrame.IAttributeSet
        {
            // Returns null when the block is null or no IOBEventManager language service is found,
            // so callers treat both cases as having no event data.
            var eventManager = codeBlock != null ? InternalUtilities.GetLanguageService<IOBEventManager>(codeBlock) : null;
            if (eventManager == null)
            {
                return default(TEventData);
            }

            return eventManager.GetEventData<TEventData>(codeBlock, fullEventName);
        }
    }
}
