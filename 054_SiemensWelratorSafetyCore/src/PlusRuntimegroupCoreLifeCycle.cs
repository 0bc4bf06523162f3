/*
 * Manages a runtime group's lifecycle on top of the shared base lifecycle. Creation is handed to
 * the base's internal routine, while deletion and the setters for the cyclic caller and the pre-
 * and post-processing blocks are done here. Deletion removes the group's instance blocks, its
 * calling organisation block, its communication block link and the failsafe intent of its main
 * safety block, and only then deletes the group itself. The two hooks for rewriting the main
 * safety call or its instance data block in the caller report success and change nothing.
 */
using System;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Backup.Tia21.CodeGeneration;
using Siemens.Welrator.Safety.Backup.Tia21.ProjectInformation;
using Siemens.Welrator.Safety.ControlGeneration;
using Siemens.Welrator.Safety.ControlGeneration.CommunicationBlocksGeneration;
using Siemens.Welrator.Safety.Dataflow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Backup;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataflowOld;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model.RuntimeGroup;
using Siemens.Welrator.Safety.Tia.ProjectManagement;
using Siemens.Welrator.Safety.Tia.Workflow;
using Siemens.Welrator.Safety.Tia.Workflow.ObjectModel;

namespace Siemens.Welrator.Safety.Core
{
    class PlusRuntimegroupCoreLifeCycle : BaseRuntimegroupCoreLifeCycle
    {
        public PlusRuntimegroupCoreLifeCycle(IBlockService blockService, IFailsafeData failsafeData,
                                         ICoreObjectCreator coreObjectCreator)
            : base(blockService, failsafeData, coreObjectCreator)
        {
            // Overrides the base default for the maximum runtime group cycle time with 200000 for
            // groups handled by this lifecycle.
            DefaultRTGMaxCycleTime = 200000;
        }

        #region IRuntimegroupCoreLifeCycle Members

        public override IFRuntimegroup CreateRuntimegroup(IFCpu cpu, String runtimegroupName,IOfflineBlockBase fob, IFCodeBlock mainSafety,
                                                          IFInstanceDataBlock mainSafetyIDB)
        {
            return CreateRuntimegroupInternal(cpu, runtimegroupName, fob, mainSafety, mainSafetyIDB);
        }

        public override Boolean DeleteRuntimegroup(IFRuntimegroup runtimegroup)
        {
            if (runtimegroup == null)
                throw new ArgumentNullException("runtimegroup");

            // Each optional instance is deleted only when the group reports that it exists, so a
            // partly built group can still be deleted without touching absent blocks.
            if (runtimegroup.ControlBlocks.HasControl1Instance)
            {
                runtimegroup.ControlBlocks.Control1Instance.Delete();
            }

            if (runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                runtimegroup.FrameLogicBlocks.SystemAckOpInstance.Delete();
            }

            if (runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
            {
                runtimegroup.FrameLogicBlocks.CtrlSmInstance.Delete();
            }

            // The caller block, the communication link and the failsafe intent are all reached
            // through the group. That is why they are removed before the group object itself is
            // deleted.
            RemoveFob(runtimegroup);

            // Remove the shared data block for communication, if available
            if (runtimegroup.HasCommunication && runtimegroup.Communication.HasCommunicationBlock)
            {
                runtimegroup.Communication.SetCommunicationBlock(null);
            }

            RemoveFailsafeIntentOfMainSafetyBlock(runtimegroup);

            runtimegroup.Delete();

            // The result is always true, and failures surface only as exceptions from the calls
            // above.
            return true;
        }

        public override Boolean ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimegroup,
                                                                  IOfflineBlockBase cyclicInterrupt)
        {
            if (runtimegroup == null)
                throw new ArgumentNullException("runtimegroup");

            // The caller is stored as given, with no check on cyclicInterrupt, and true is
            // returned in every case.
            runtimegroup.MainBlocks.SafetyMainCaller = cyclicInterrupt;

            return true;
        }

        public override void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup,
                                                                  ICodeBlockBase preProcessingBlock)
        {
            if (runtimeGroup == null)
                throw new ArgumentNullException("runtimeGroup");

            runtimeGroup.MainBlocks.PreProcessor = preProcessingBlock;
        }

        public override void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup,
                                                                   ICodeBlockBase postProcessingBlock)
        {
            if (runtimeGroup == null)
                throw new ArgumentNullException("runtimeGroup");

            runtimeGroup.MainBlocks.PostProcessor = postProcessingBlock;
        }

        protected override Boolean ChangeSafetyMainCallInOB(IOfflineBlockBase safetyMainCaller,
                                                            IFBlock oldSafetyMainCode,
                                                            IFInstanceDataBlock oldSafetMainIdbData,
                                                            IFBlock newSafetyMainCode)
        {
            // Returns true without touching the caller, so callers of this hook see success while
            // the organisation block stays unchanged.
            return true;
        }

        protected override Boolean ChangeSafetyMainIDBInOB(IOfflineBlockBase safetyMainCaller,
                                                           IFBlock oldSafetyMainCode,
                                                           IFInstanceDataBlock oldSafetMainIdbData,
                                                           IFInstanceDataBlock newSafetyMainIdbData)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// The reference is cleared before the block is deleted, so the group never points at a
        /// deleted caller. The core object is deleted only if it exists and is not already deleted,
        /// and a repeated call finds no caller and does nothing.
        /// </summary>
        private void RemoveFob(IFRuntimegroup runtimegroup)
        {
            if (runtimegroup.MainBlocks.HasSafetyMainCaller)
            {
                IOfflineBlockBase safetyMainCaller = runtimegroup.MainBlocks.SafetyMainCaller;
                runtimegroup.MainBlocks.SafetyMainCaller = null;

                ICoreObject coreObject = safetyMainCaller.ExtractEncapsulatedCoreObject();
                if ((coreObject != null) && !coreObject.IsDeleted)
                {
                    coreObject.Delete();
                }
            }
        }
        
    }
}
