/*
 * Creates, deletes and re-links classic failsafe runtime groups, keeping the call of the main
 * safety block inside its calling OB in step with the runtime group. Creation builds the
 * runtime-group object, fills its main-block slots, derives the maximum cycle time from the OB's
 * configured execution interval, and only then writes the main safety call into the OB. Deleting a
 * group or changing its cyclic interrupt first reads the current caller, main block and IDB from
 * the group, because these are needed to remove the old call from the OB. All block-level edits
 * are delegated to the failsafe block manager, after invalid blocks have been turned into null.
 */
using System;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Linq;

namespace Siemens.Welrator.Safety.Core
{
    internal class ClassicRuntimegroupCoreLifeCycle : BaseRuntimegroupCoreLifeCycle
    {
        private readonly IHwcnInfo m_HwcnInfo;

        protected IFailsafeBlockManager FailsafeBlockManager { get; }

        public ClassicRuntimegroupCoreLifeCycle(IBlockService blockService, IFailsafeData failsafeData,
            IFailsafeBlockManager blockManager, ICoreObjectCreator coreObjectCreator, IHwcnInfo hwcnInfo)
            :base(blockService, failsafeData, coreObjectCreator)
        {
            if (hwcnInfo == null) throw new ArgumentNullException("hwcnInfo");
            if (blockManager == null) throw new ArgumentNullException("blockManager");

            m_HwcnInfo = hwcnInfo;

            FailsafeBlockManager = blockManager;
            // Fallback maximum cycle time, used when the calling OB's execution interval cannot be
            // read.
            DefaultRTGMaxCycleTime = 200;
        }


        public override IFRuntimegroup CreateRuntimegroup(IFCpu cpu, string runtimegroupName, IOfflineBlockBase obBlock, IFCodeBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB)
        {
            var res = CreateRuntimegroupInternal(cpu, runtimegroupName, obBlock, mainSafetyBlock, mainSafetyIDB);
            // The OB call is written only after the group exists. It is skipped when the OB or the
            // main block is null or invalid, so the group can still be created without a call.
            WriteClassicSafetyMainCall2OB(obBlock, mainSafetyBlock, mainSafetyIDB);

            return res;
        }

        protected override IFRuntimegroup CreateRuntimegroupInternal(IFCpu cpu,string runtimegroupName, IOfflineBlockBase obBlock, 
            IFCodeBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB)
        {
            // A null or invalid result is returned unchanged, and no main blocks or cycle time are
            // set on it.
            IFRuntimegroup runtimegroup = CreateCoreRuntimegroupInfo(cpu, runtimegroupName);

            if ((runtimegroup != null) && runtimegroup.IsValid)
            {
                IFRuntimegroupMainBlocks mainBlocks = runtimegroup.MainBlocks;

                // A null argument leaves the matching slot as the newly created group already has
                // it.
                if (mainSafetyBlock != null)
                {
                    mainBlocks.MainSafetyBlock = mainSafetyBlock;
                }

                if (mainSafetyIDB != null)
                {
                    mainBlocks.MainSafetyIDB = mainSafetyIDB;
                }

                if (obBlock != null)
                {
                    mainBlocks.SafetyMainCaller = obBlock;
                }

                // This runs even when obBlock is null; in that case the default cycle time
                // applies.
                SetRuntimegroupMaxCycletime(runtimegroup, obBlock);
            }

            return runtimegroup;
        }
       

        private void SetRuntimegroupMaxCycletime(IFRuntimegroup rtg, IOfflineBlockBase blockBase)
        {
            if ((rtg != null) && rtg.IsValid)
            {
                if(TryGetObCycletime(blockBase, out int blockCycletime))
                {
                    // The OB's interval plus a fixed margin of 100. For example, an entry (35,
                    // 100) for OB35 gives a MaxCycleTime of 200.
                    rtg.MainBlocks.MaxCycleTime = blockCycletime + 100;
                }
                else
                {
                    rtg.MainBlocks.MaxCycleTime = DefaultRTGMaxCycleTime;
                }
            }
        }

        private bool TryGetObCycletime(IOfflineBlockBase blockBase, out int cycletime)
        {
            // Only EXEC blocks have their interval looked up. Other block types, and null or
            // invalid blocks, fall through to the false result.
            if ((blockBase != null) && blockBase.IsValid &&
                (blockBase.BlockType == BlockClass.EXEC))
            {
                IUnspecificCpu cpu = blockBase.Cpu as IUnspecificCpu;
                if ((cpu != null) && cpu.IsValid)
                {
                    // The code starts from NOK so that only an explicit OK lets the attribute
                    // value be used.
                    SuccessCode successCode = SuccessCode.NOK;
                    var cpuAttribute = m_HwcnInfo.GetCpuAttribute("ExecutionIntervalOB3x", cpu.ExtractEncapsulatedCoreObject(),
                        ref successCode);

                    if (successCode == SuccessCode.OK)
                    {
                        // The attribute is treated as a list of pairs mapping block number to
                        // interval. An object of any other type makes this explicit cast throw
                        // InvalidCastException.
                        var collection = (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, uint>>)cpuAttribute;
                        if (collection.Any(t => t.Key == blockBase.BlockNumber))
                        {
                            // If the same block number appears more than once, the first matching
                            // pair wins.
                            var valueobBlock = collection.First(x => x.Key == blockBase.BlockNumber).Value;
                            cycletime = (int)valueobBlock;

                            return true;
                        }
                    }
                }
            }

            // The out value must be assigned on every path; 0 is paired with false, and callers
            // then use the default.
            cycletime = 0;
            return false;
        }

        public override bool DeleteRuntimegroup(IFRuntimegroup runtimegroup)
        {
            if (runtimegroup == null) throw new ArgumentNullException("runtimegroup");

            IFRuntimegroupMainBlocks mainBlocks = runtimegroup.MainBlocks;

            // These are read before the internal delete runs, so the call can still be removed
            // from the OB afterwards.
            IOfflineBlockBase safetyMainCaller = mainBlocks.HasSafetyMainCaller ? mainBlocks.SafetyMainCaller : null;
            IFBlock mainSafetyBlock = mainBlocks.HasMainSafetyBlock ? mainBlocks.MainSafetyBlock : null;
            IFInstanceDataBlock mainSafetyIDB = mainBlocks.HasMainSafetyIDB ? mainBlocks.MainSafetyIDB : null;

            bool retVal = DeleteRuntimegroupInternal(runtimegroup);

            if (retVal)
            {
                // Because retVal is already true here, the OR keeps it true. The method's result
                // therefore reflects only DeleteRuntimegroupInternal.
                retVal |= RemoveClassicSafetyMainCallFromOB(safetyMainCaller, mainSafetyBlock, mainSafetyIDB);
            }

            return retVal;
        }

        public override bool ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimegroup, IOfflineBlockBase cyclicInterrupt)
        {
            if (runtimegroup == null) throw new ArgumentNullException("runtimegroup");

            //1 -> alten Aufruf an SafetyMain aus dem OB entfernen
            IFRuntimegroupMainBlocks mainBlocks = runtimegroup.MainBlocks;

            // The old caller and blocks are captured before SafetyMainCaller is overwritten, since
            // removal needs the old OB.
            IOfflineBlockBase safetyMainCaller = mainBlocks.HasSafetyMainCaller ? mainBlocks.SafetyMainCaller : null;
            IFBlock mainSafetyBlock = mainBlocks.HasMainSafetyBlock ? mainBlocks.MainSafetyBlock : null;
            IFInstanceDataBlock mainSafetyIDB = mainBlocks.HasMainSafetyIDB ? mainBlocks.MainSafetyIDB : null;

            RemoveClassicSafetyMainCallFromOB(safetyMainCaller, mainSafetyBlock, mainSafetyIDB);

            //2 -> neuen Call & IDB hinzufügen
            mainBlocks.SafetyMainCaller = cyclicInterrupt;
            // The new caller is stored even when it is null or invalid; only the call write is
            // skipped in that case. The method returns true regardless of how the removal and the
            // write turn out.
            WriteClassicSafetyMainCall2OB(cyclicInterrupt, mainSafetyBlock, mainSafetyIDB);

            return true;
        }

        
        protected override bool ChangeSafetyMainCallInOB(IOfflineBlockBase safetyMainCaller, IFBlock oldSafetyMainCode, IFInstanceDataBlock oldSafetMainIdbData,
            IFBlock newSafetyMainCode)
        {
            // Without a valid calling OB there is no call to change, so false is returned before
            // any block manager work.
            if ((safetyMainCaller == null) || !safetyMainCaller.IsValid)
            {
                return false;
            }

            // Old blocks that are invalid, or code blocks that are not IFCodeBlock, are passed on
            // as null.
            var oldSafetyMainBlock = ((oldSafetyMainCode != null) && oldSafetyMainCode.IsValid) ? oldSafetyMainCode as IFCodeBlock : null;
            var oldSafetMainIdb =  ((oldSafetMainIdbData != null) && oldSafetMainIdbData.IsValid) ? oldSafetMainIdbData : null;
            var newSafetyMainBlock = newSafetyMainCode.IsValid ?  newSafetyMainCode as IFCodeBlock : null;

            return FailsafeBlockManager.ChangeSafetyMainCallInOB(safetyMainCaller,
                oldSafetyMainBlock,
                oldSafetMainIdb,
                newSafetyMainBlock);
        }


        protected override bool ChangeSafetyMainIDBInOB(IOfflineBlockBase safetyMainCaller, IFBlock oldSafetyMainCode, IFInstanceDataBlock oldSafetMainIdbData,
            IFInstanceDataBlock newSafetyMainIdbData)
        {
            if ((safetyMainCaller == null) || !safetyMainCaller.IsValid)
            {
                return false;
            }

            // The new IDB is handed over as given, with no validity check, unlike the old blocks.
            var oldSafetyMainBlock = oldSafetyMainCode.IsValid ? oldSafetyMainCode as IFCodeBlock : null;
            var oldSafetMainIdb =  ((oldSafetMainIdbData != null) && oldSafetMainIdbData.IsValid) ? oldSafetMainIdbData : null;
            var newSafetyMainIdb= newSafetyMainIdbData;

            return FailsafeBlockManager.ChangeSafetyMainIDBInOB(safetyMainCaller,
                oldSafetyMainBlock,
                oldSafetMainIdb,
                newSafetyMainIdb);
        }


        private void WriteClassicSafetyMainCall2OB(IOfflineBlockBase callerBlock, IFBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB)
        {
            // A valid caller and a valid main code block are both required. The IDB may be null,
            // as for a main block without an instance DB.
            IOfflineBlockBase caller= ((callerBlock != null) && callerBlock.IsValid) ?  callerBlock : null;
            IFCodeBlock safetyMain = ((mainSafetyBlock != null) && mainSafetyBlock.IsValid) ? mainSafetyBlock as IFCodeBlock : null;
            IFInstanceDataBlock safetyMainIdb = ((mainSafetyIDB != null) && mainSafetyIDB.IsValid) ? mainSafetyIDB : null;

            if ((caller != null) && (safetyMain != null))
            {
                FailsafeBlockManager.WriteSafetyMainCall2OB(caller, safetyMain,
                    safetyMainIdb);
            }
        }

        private bool RemoveClassicSafetyMainCallFromOB(IOfflineBlockBase callerBlock, IFBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB)
        {
            // False means no valid caller OB was found. Otherwise the block manager's result is
            // returned.
            if ((callerBlock == null) || !callerBlock.IsValid)
            {
                return false;
            }

            var safetyMain = ((mainSafetyBlock != null) && mainSafetyBlock.IsValid) ? mainSafetyBlock as IFCodeBlock : null;
            var safetyMainIdb = ((mainSafetyIDB != null) && mainSafetyIDB.IsValid) ? mainSafetyIDB : null;

            return FailsafeBlockManager.RemoveSafetyMainCallFromOB(callerBlock,
                safetyMain,
                safetyMainIdb);
        }
    }
}
