/*
 * Describes the F_CTRL_SM frame block to the shared frame-block task logic: which library system
 * block to fetch, where the program-wide function block is kept and where each runtime group
 * stores its instance. Instance creation differs from a plain lookup. It first removes a runtime
 * group's system acknowledgement instance, then gets the instance from the disable-safety-mode
 * support task and records it on the group. The blocks count as required only when the CPU's
 * F-program settings allow safety mode to be disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Common.BlockGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FCtrlSmTask : FrameBlockTaskBase
    {
        /// <summary>
        /// Supplies the instance data block for each runtime group. The constructor rejects null,
        /// so CreateInstanceDataBlock can rely on it.
        /// </summary>
        private readonly IDisableSafetyModeSupportPartTask m_DisableSafetyModeSupportPartTask;

        public FCtrlSmTask(
            IFProgram fProgram,
            IBlockService blockService,
            IEnumerable<IPlainTree> fMakeTrees,
            IFailsafeLibraryService failsafeLibraryService,
            IBlockGenerationService blockGenerationService,
            IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
            : base(fProgram, blockService, fMakeTrees, failsafeLibraryService, blockGenerationService)
        {
            m_DisableSafetyModeSupportPartTask = disableSafetyModeSupportPartTask
                ?? throw new System.ArgumentNullException(nameof(disableSafetyModeSupportPartTask));
        }

        /// <summary>
        /// The CPU comes from the program, and the number comes from the caller.
        /// </summary>
        protected override SystemBlockInformation GetSystemBlockInformation(int blockNumber)
        {
            return SystemBlockInformation.CreateCtrlSmSystemBlockInformation(FProgram.FCpu, blockNumber);
        }

        protected override string BlockName
        {
            get { return "F_CTRL_SM"; }
        }

        protected override bool HasFunctionBlock
        {
            // True once the program holds an F_CTRL_SM function block, which is then readable
            // through FunctionBlock.
            get { return FProgram.FrameLogicBlocks.HasCtrlSm; }
        }

        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.FrameLogicBlocks.FCtrlSm; }
            // Writes straight into the program's frame logic blocks, so an assignment here is
            // visible program-wide.
            set { FProgram.FrameLogicBlocks.FCtrlSm = value; }
        }

        protected override IFInstanceDataBlock CreateInstanceDataBlock(IFRuntimegroup runtimegroup)
        {
            // Any existing system acknowledgement instance of this group is deleted before the
            // support instance is obtained. A group without one skips the deletion.
            if (runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                runtimegroup.FrameLogicBlocks.SystemAckOpInstance.Delete();
            }

            // The support task receives the program-wide F_CTRL_SM function block, so that block
            // must already be set.
            var instanceDb = m_DisableSafetyModeSupportPartTask.GetOrCreateSupportBlockIdb(runtimegroup, FunctionBlock);
            // Recording the instance on the group makes later TryGetInstanceDataBlock calls for
            // this group return it.
            SetInstanceDataBlock(runtimegroup, instanceDb);
            return instanceDb;
        }

        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock)
        {
            // The output is reset first, so a group without an F_CTRL_SM instance yields false and
            // null.
            instanceDataBlock = null;
            if (fRuntimegroup.FrameLogicBlocks.HasCtrlSmInstance)
            {
                instanceDataBlock = fRuntimegroup.FrameLogicBlocks.CtrlSmInstance;
            }

            return instanceDataBlock != null;
        }

        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            fRuntimegroup.FrameLogicBlocks.CtrlSmInstance = instanceDataBlock;
        }

        protected override IEnumerable<IFInstanceDataBlock> InstanceDataBlocks
        {
            // Skips entries without an F_CTRL_SM instance, so the sequence can be shorter than
            // FrameBlocks.
            get { return FrameBlocks.Where(t => t.HasCtrlSmInstance).Select(t => t.CtrlSmInstance); }
        }

        protected override bool BlocksMustBeAvailable
        {
            get
            {
                // All three conditions must hold. If the CPU has no F-program settings,
                // short-circuiting returns false before FProgramSettings is read.
                return FProgram.FCpu.HasFProgramSettings
                    && FProgram.FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.SafetyMode)
                    && FProgram.FCpu.FProgramSettings.SafetyModeCanBeDisabled;
            }
        }
    }
}
