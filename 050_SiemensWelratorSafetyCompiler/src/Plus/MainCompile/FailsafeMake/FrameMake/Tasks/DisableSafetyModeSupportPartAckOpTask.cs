/*
 * Supplies the F_ACK_OP form of the disable-safety-mode support part. The block is loaded from the
 * failsafe library's compiler blocks under the next free system block number. Its instance DB is a
 * system DB that is looked up by a name built from the block and the runtime group ID, and it is
 * created only when that lookup finds nothing. The instance is stored as the runtime group's
 * SystemAckOpInstance. Cleanup always removes a CtrlSm instance, and removes this variant's own
 * instance only when safety mode cannot be disabled.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class DisableSafetyModeSupportPartAckOpTask : DisableSafetyModeSupportPartTaskBase
    {
        public DisableSafetyModeSupportPartAckOpTask(IFProgram fProgram, IBlockService blockService, IFailsafeLibraryService failsafeLibraryService, ILibraryKnowHowPlus knowHow, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, failsafeLibraryService, knowHow, blockGenerationService)
        {
        }

        protected override string SupportBlockName => "F_ACK_OP";

        /// <summary>
        /// True because the AckOp instance has a coded counterpart, which the coded-tree
        /// registration registers next to the plain instance.
        /// </summary>
        public override bool NeedsCodedBlock => true;

        public override IFInstanceDataBlock GetOrCreateSupportBlockIdb(IFRuntimegroup runtimegroup, IFBlock functionBlock)
        {
            // A new instance is obtained only when the group has none. Otherwise the stored
            // instance is returned unchanged and functionBlock is not used, so repeated calls give
            // the same instance.
            if (!runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                var ackOpIdb = GetSystemAckOpIdb(runtimegroup, functionBlock);
                runtimegroup.FrameLogicBlocks.SystemAckOpInstance = ackOpIdb;

                // The ack-ID range check runs only right after a new instance has been assigned,
                // not on calls that return an existing one.
                runtimegroup.RandomUpdateSystemAckOpAckIdIfOutOfRange();
            }

            return runtimegroup.FrameLogicBlocks.SystemAckOpInstance;
        }

        public override void CleanUpIdb(IFRuntimegroup runtimegroup)
        {
            // Only one support variant may have an instance, so the CtrlSm instance is deleted
            // unconditionally.
            if (runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
                runtimegroup.FrameLogicBlocks.CtrlSmInstance.Delete();

            // This variant's own instance is kept while safety mode can be disabled, so
            // GetOrCreateSupportBlockIdb can reuse it on the next compile.
            if (!SafetyModeCanBeDisabled && runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
                runtimegroup.FrameLogicBlocks.SystemAckOpInstance.Delete();
        }

        protected override IFBlock LoadSupportBlockInternal()
        {
            // Unlike the CtrlSm variant, this block is given the next free system block number.
            var ackOp = m_FailsafeLibraryService.CompilerBlocks.GetAckOp(new AckOpBlockInformation(m_FProgram.FCpu, GetNextFreeSystemBlockNumber(), m_KnowHow));
            return ackOp.FBlock;
        }

        private IFInstanceDataBlock GetSystemAckOpIdb(IFRuntimegroup runtimegroup, IFBlock ackOp)
        {
            string supportBlockIdbName = AckOpIdbName(runtimegroup, ackOp);
            // Searches every block of the failsafe program by the built name. SingleOrDefault
            // throws if more than one block has that name. The as-cast gives null when the
            // matching block is not an instance DB.
            var ackOpIdb = runtimegroup.FCpu.FailsafeProgram.GetAllFBlocks().SingleOrDefault(t => t.BlockName == supportBlockIdbName) as IFInstanceDataBlock;

            if (ackOpIdb == null)
                ackOpIdb = m_BlockGenerationService.CreatePlainIDBAsSystemBlock((IFFunctionBlock)ackOp, supportBlockIdbName);

            return ackOpIdb;
        }

        /// <summary>
        /// For example, a block named F_ACK_OP in runtime group 3 gives "F_ACK_OPSystemDB3", so
        /// each runtime group gets its own instance name.
        /// </summary>
        private string AckOpIdbName(IFRuntimegroup runtimegroup, IFBlock ackOp)
            => ackOp.BlockName + "SystemDB" + runtimegroup.RuntimegroupID.ToString();
    }
}
