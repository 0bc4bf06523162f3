/*
 * Ensures that every runtime group has a global correction FC named FOB_GLOBAL_ plus its runtime
 * group ID, and yields each one as a used frame block. Each of these blocks gets two correction
 * variables in its compile interface. After the groups, it ensures the program-wide F_JL_CORR
 * global context adaption FC and yields it last. Missing blocks are either generated, or found in
 * the program or fetched from the failsafe library. Existing blocks have their numbers adapted.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Linq;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class GlobalCorrectionBlocksTask : ProgramTaskBase, IFrameBlockTask
    {
        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;
        /// <summary>
        /// With runtime group ID 3 the generated block name is FOB_GLOBAL_3.
        /// </summary>
        internal const string GlobalCorrectionBlockName = "FOB_GLOBAL_";

        public override string Name
        {
            get { return "GlobalCorrectionBlocksTask"; }
        }

        public GlobalCorrectionBlocksTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, IBlockGenerationService blockGenerationService, IFailsafeLibraryService failsafeLibraryService)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_BlockGenerationService = blockGenerationService;
            m_FailsafeLibraryService = failsafeLibraryService;
        }

        /// <summary>
        /// This is an iterator, so nothing is adapted until it is enumerated. If the caller stops
        /// early, the remaining runtime groups and the F_JL_CORR block are never processed.
        /// </summary>
        public IEnumerable<UsedFrameBlock> UpdateFrameBlocks(ICodedTree codedTree)
        {
            foreach (var fRuntimegroup in FProgram.Runtimegroups)
            {
                // Adapting first guarantees that GlobalCorrectionBlock is set before it is read on
                // the next line.
                AdaptGlobalCorrectionBlock(fRuntimegroup.FrameLogicBlocks, fRuntimegroup.RuntimegroupID);
                var fGlobalCorrection = fRuntimegroup.FrameLogicBlocks.GlobalCorrectionBlock;
                AddRelevantMembersToInterface(fGlobalCorrection.CompileInterface);

                yield return new UsedFrameBlock(fGlobalCorrection, true, false);
            }
            AdaptGlobalContextAdaptionBlock(FProgram.FrameLogicBlocks);
            // The global context adaption block is yielded only after every runtime group's
            // correction block.
            yield return new UsedFrameBlock(FProgram.FrameLogicBlocks.GlobalContextAdaptionBlock, true, false);
        }

        private void AddRelevantMembersToInterface(ICompileInterface compileInterface)
        {
            // Both variables are requested within one edit session, which is disposed when the
            // using block ends.
            using (var editSession = compileInterface.CreateEditSession())
            {
                // A single section offset locates both variables: the global context DB number and
                // the DInt offset inside that DB.
                var fobOffset = CodedProtectionIdAccess.CorrectionBlockFcSectionForCorrectionVariablesBetweenFobAndGlobalFob;
                editSession.GetOrCreate(CodedProtectionIdAccess.CreateGlobalContextDbNumberVariable(fobOffset));
                editSession.GetOrCreate(CodedProtectionIdAccess.CreateGlobalContextDIntOffsetInDbVariable(fobOffset));
            }
        }

        private void AdaptGlobalCorrectionBlock(IFRuntimegroupFrameLogicBlocks frameLogicBlocks, int rtgId)
        {
            var fubName = GlobalCorrectionBlockName + rtgId;
            if (!frameLogicBlocks.HasGlobalCorrectionBlock)
            {
                // A missing block is generated as an BRIVOBEX system function; an existing one only has
                // its number adapted.
                var lcode = m_BlockGenerationService.CreateSystemFunctionInBrivobex(FProgram.FCpu, fubName,
                    FBlockExtensions.BlockGroup.GlobalCorrection);
                frameLogicBlocks.GlobalCorrectionBlock = lcode;
            }
            else
            {
                AdaptBlockNumber(frameLogicBlocks.GlobalCorrectionBlock, BlockClass.FC, fubName);
            }
        }

        private void AdaptGlobalContextAdaptionBlock(IFProgramFrameLogicBlocks frameLogicBlocks)
        {
            // The same name is used to search for a free FC number and to adapt the block number.
            var blockName = "F_JL_CORR";

            if (!frameLogicBlocks.HasGlobalContextAdaptionBlock)
            {
                // The block is looked up among all program F blocks by its extension block name. A
                // match that is not an IFFunction turns into null through the as cast and is
                // treated as missing.
                var fGlobalContextAdaption = FProgram.GetAllFBlocks().FirstOrDefault(t => t.FBlockExtension.BlockName == FBlockExtensions.BlockName.GlobalContextAdaption) as IFFunction;
                if (fGlobalContextAdaption == null)
                {
                    // Only when the program has no such function is the block fetched from the
                    // library at the next free FC number.
                    var info = SystemBlockInformation.CreateGlobalContextAdaptionBlockInformation(FProgram.FCpu,
                        GetNextFreeSystemBlockNumber(BlockClass.FC, blockName));
                    fGlobalContextAdaption = (IFFunction)m_FailsafeLibraryService.SystemBlocks.GetSystemBlock(info);
                }
                frameLogicBlocks.GlobalContextAdaptionBlock = fGlobalContextAdaption;
            }
            // Runs in every case, so a block just found or fetched also has its number adapted.
            AdaptBlockNumber(frameLogicBlocks.GlobalContextAdaptionBlock, BlockClass.FC, blockName);
        }

        public void CleanUp()
        {
        }
    }
}
