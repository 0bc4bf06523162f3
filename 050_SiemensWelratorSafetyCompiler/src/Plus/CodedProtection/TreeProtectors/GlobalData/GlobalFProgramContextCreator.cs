/*
 * Builds the global correction context of the coded tree by running four passes in a fixed order
 * from Protect. ExtractTree walks every runtime group with one factory-created extractor, which
 * writes block contexts and system calls into the same context object cached here, because both
 * read GlobalFProgramContext from the same tree. The later passes iterate those collections. They
 * map a correction data block to each block context that has global context, initialise CCorr
 * members from the formula correction values, and place each system call into its runtime group's
 * global correction block.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
    /// <summary>
    ///   Add and maps needed calculations tied to global symbols to fobs.
    /// </summary>
    internal class GlobalFProgramContextCreator : IProtector {
        /// <summary>
        /// Passed unchanged as the offset argument of every system call placed by MapSystemCall;
        /// the value equals the bit width of a DINT.
        /// </summary>
        internal const Int32 BitOffsetDInt = 32;
        private readonly ICodedTree m_CodedTree;
        private readonly IGlobalFProgramContext m_GlobalFProgramContext;
        private readonly IGlobalCorrectionPlacement m_GlobalCorrectionPlacement;
        private readonly IGlobalFProgramContextFactory m_FProgramContextFactory;
        private readonly IGlobalFProgramContextDataBlockCreator m_ContextDataBlockCreator;
        private readonly IGlobalDataMemberInit m_GlobalDataMemberInit;

        public GlobalFProgramContextCreator(ICodedTree codedTree, IGlobalCorrectionPlacement globalCorrectionPlacement, IGlobalFProgramContextFactory fProgramContextFactory, IGlobalFProgramContextDataBlockCreator contextDataBlockCreator, IGlobalDataMemberInit globalDataMemberInit) {
            m_CodedTree = codedTree;
            // Cached once, so all passes see what the extractor adds to the tree's context during
            // ExtractTree.
            m_GlobalFProgramContext = m_CodedTree.GlobalFProgramContext;
            m_GlobalCorrectionPlacement = globalCorrectionPlacement;
            m_FProgramContextFactory = fProgramContextFactory;
            m_ContextDataBlockCreator = contextDataBlockCreator;
            m_GlobalDataMemberInit = globalDataMemberInit;
        }

        /// <summary>
        /// Extraction must come first, since it registers the system calls and fills the context
        /// the other three passes iterate.
        /// </summary>
        public void Protect() {
            ExtractTree();
            MapCorrectionBlocks();
            MapDataMemberInitOnlyContent();
            MapSystemCalls();
        }

        private void ExtractTree() {
            // A single extractor is reused for every runtime group in turn.
            IGlobalFProgramContextCreatorTreeExtractor treeExtractor = m_FProgramContextFactory.CreateTreeExtractor(m_GlobalCorrectionPlacement, m_CodedTree);
            foreach (IFRuntimegroup runtimeGroup in m_CodedTree.RuntimeGroups) {
                treeExtractor.Extract(runtimeGroup);
            }
        }

        private void MapCorrectionBlocks() {
            foreach (IGlobalFProgramBlockContext blockContext in m_GlobalFProgramContext.BlockContextsWithGlobalContext) {
                // The creator reuses or creates the code block's correction DB, adds its members
                // and computes offsets. It throws FailsafeUserException when the interface is too
                // large, which stops mapping for all remaining blocks.
                m_GlobalFProgramContext.Map(blockContext, m_ContextDataBlockCreator.GetOrCreateAndFinishCorrectionDataBlock(blockContext));
            }
        }

        private void MapDataMemberInitOnlyContent() {
            // Blocks without global context have all their call contexts initialised.
            foreach (IGlobalFProgramBlockContext blockContext in m_GlobalFProgramContext.BlockContextsWithoutGlobalContext) {
                MapContentWithoutGlobalContextDataMemberInitOnly(blockContext);
            }
            // Blocks with global context have only their calls with global context initialised.
            foreach (IGlobalFProgramBlockContext blockContext in m_GlobalFProgramContext.BlockContextsWithGlobalContext) {
                MapContentWithGlobalContextDataMemberInitOnly(blockContext);
            }
        }

        /// <summary>
        ///   Calls for group generators are placed outside of runtimegroups and cannot be reached otherwise.
        ///   They also do not require to calculate mine.
        /// </summary>
        private void MapContentWithoutGlobalContextDataMemberInitOnly(IGlobalFProgramBlockContext fProgramBlockContext) {
            foreach (IGlobalFProgramCallContext context in fProgramBlockContext.CallContexts) {
                // Each formula context here is expected to carry CCorr memory, because GetMemory
                // is used instead of the TryGetMemory filter applied to linked calls.
                MapCorrectionValuesDataMemberInitOnly(context);
            }
        }

        /// <summary>
        ///   For not affected calls it is ok if global inits are done multiple times.
        ///   Only first call to block layer is affected.
        /// </summary>
        private void MapContentWithGlobalContextDataMemberInitOnly(IGlobalFProgramBlockContext blockContext) {
            foreach (IGlobalFProgramCallLink callLink in blockContext.CallContexts.CallsWithGlobalContext) {
                MapCallLinkDataMemberInitOnly(callLink);
            }
        }

        private void MapCallLinkDataMemberInitOnly(IGlobalFProgramCallLink callLink) {
            // Formula contexts are taken from the called context of the link, and those without
            // CCorr memory are skipped.
            foreach (ICodeRepresentingCalculationFormulaContext calculationFormulaContext in callLink.CalledContext.GlobalFormulaContexts) {
                if (calculationFormulaContext.TryGetMemory(out IGlobalContextCorrectionMemoryInCcorr getMemory)) {
                    MapCorrectionValueForCCorrOnly(calculationFormulaContext, getMemory);
                }
            }
        }

        private void MapCorrectionValuesDataMemberInitOnly(IGlobalFProgramCallContext callContext) {
            foreach (ICodeRepresentingCalculationFormulaContext calculationFormulaContext in callContext.GlobalFormulaContexts) {
                MapCorrectionValueForCCorrOnly(calculationFormulaContext, calculationFormulaContext.GetMemory<IGlobalContextCorrectionMemoryInCcorr>());
            }
        }

        private void MapCorrectionValueForCCorrOnly(ICodeRepresentingCalculationFormulaContext calculationFormulaContext, IGlobalContextCorrectionMemoryInCcorr getMemory) {
            // The target is the CCorr interface member of the memory, and the value written comes
            // from the formula context.
            m_GlobalDataMemberInit.InitCCorrMember(m_CodedTree, getMemory.CCorrInterfaceMember, calculationFormulaContext.CorrectionValue());
        }

        private void MapSystemCalls() {
            foreach (IGlobalFProgramCallLink systemCall in m_GlobalFProgramContext.SystemCalls) {
                MapSystemCall(systemCall);
            }
        }

        private void MapSystemCall(IGlobalFProgramCallLink systemCall) {
            // The extractor registers each system call on a runtime group's fob block context, and
            // this cast requires that block to be an IFOrganisationBlock. Any other type raises
            // InvalidCastException.
            IFRuntimegroup runtimeGroup = ((IFOrganisationBlock)systemCall.CalledBlockContext.BlockContextGroup.Block.Block).FRuntimegroup;
            // The call is placed in the group's global correction block, and its address comes
            // from the data block mapped to the called context.
            IInstructionBlock correctionBlock = m_CodedTree.GetInstructionBlock(runtimeGroup.FrameLogicBlocks.GlobalCorrectionBlock);
            IFDataBlock correctionDataBlock = m_GlobalFProgramContext.GetDataBlockOf(systemCall.CalledBlockContext);
            m_GlobalCorrectionPlacement.PlaceSystemCall(correctionBlock, correctionDataBlock.BlockNumber, BitOffsetDInt);
        }
    }
}
