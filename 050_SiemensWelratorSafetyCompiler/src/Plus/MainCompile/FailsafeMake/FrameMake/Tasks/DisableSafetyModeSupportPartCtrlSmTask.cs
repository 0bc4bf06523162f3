/*
 * Supplies the F_CTRL_SM form of the disable-safety-mode support part. The block is loaded from
 * the failsafe library's system blocks. Its instance DB is a plain IDB created from the function
 * block alone, with no name lookup, and it is stored as the runtime group's CtrlSmInstance.
 * Cleanup mirrors the AckOp variant: it always deletes a SystemAckOp instance, and deletes its own
 * instance only when safety mode cannot be disabled.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class DisableSafetyModeSupportPartCtrlSmTask : DisableSafetyModeSupportPartTaskBase
    {
        public DisableSafetyModeSupportPartCtrlSmTask(IFProgram fProgram, IBlockService blockService, IFailsafeLibraryService failsafeLibraryService, ILibraryKnowHowPlus knowHow, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, failsafeLibraryService, knowHow, blockGenerationService)
        {
        }

        protected override string SupportBlockName => "F_CTRL_SM";

        /// <summary>
        /// No coded counterpart exists, so the coded-tree registration adds only the plain CtrlSm
        /// instance.
        /// </summary>
        public override bool NeedsCodedBlock => false;

        public override IFInstanceDataBlock GetOrCreateSupportBlockIdb(IFRuntimegroup runtimegroup, IFBlock functionBlock)
        {
            // Unlike the AckOp variant, this does not search the program for an existing block by
            // name. A new IDB is created whenever the group has no CtrlSm instance.
            if (!runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
            {
                var ctrlSmIdb = GetCtrlSmIdb((IFFunctionBlock)functionBlock);
                runtimegroup.FrameLogicBlocks.CtrlSmInstance = ctrlSmIdb;

                // The same ack-ID range check as in the AckOp variant, done only when a new
                // instance has just been assigned.
                runtimegroup.RandomUpdateSystemAckOpAckIdIfOutOfRange();
            }

            return runtimegroup.FrameLogicBlocks.CtrlSmInstance;
        }

        public override void CleanUpIdb(IFRuntimegroup runtimegroup)
        {
            // The AckOp variant's instance is deleted unconditionally, because only one variant
            // may hold an instance.
            if (runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
                runtimegroup.FrameLogicBlocks.SystemAckOpInstance.Delete();

            // The own instance survives while safety mode can be disabled, so later calls reuse
            // it.
            if (!SafetyModeCanBeDisabled && runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
                runtimegroup.FrameLogicBlocks.CtrlSmInstance.Delete();
        }

        protected override IFBlock LoadSupportBlockInternal()
        {
            // The number argument is a fixed 0 here; GetNextFreeSystemBlockNumber is not used. The
            // cast throws if the returned system block is not an IFBlock.
            var ctrlSm = m_FailsafeLibraryService.SystemBlocks.GetSystemBlock(SystemBlockInformation.CreateCtrlSmSystemBlockInformation(this.m_FProgram.FCpu, 0));
            return (IFBlock)ctrlSm;
        }

        private IFInstanceDataBlock GetCtrlSmIdb(IFFunctionBlock functionBlock)
        {
            // Only CodeBlock is set, so every other creation setting keeps its default.
            DbCreationInformation dbCreationInformation = new DbCreationInformation
            {
                CodeBlock = functionBlock
            };

            return m_BlockGenerationService.CreateIdb(dbCreationInformation);
        }
    }
}
