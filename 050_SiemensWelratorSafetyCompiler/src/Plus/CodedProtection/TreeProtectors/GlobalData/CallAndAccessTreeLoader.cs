/*
 * Fills the coded tree's GlobalAndCallTree with a context group for each block that needs no
 * generation. System-origin blocks reachable from the runtime groups get their stored group loaded
 * back. Library-origin blocks get groups rebuilt through the global data block interface from an
 * empty access record. Reachability is found by walking calls from each runtime group's block, at
 * most once per instance, and is kept in a lazy set that every later check shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Storage;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class CallAndAccessTreeLoader : IProtector
    {
        private readonly ICodedTree m_CodedTree;
        private readonly IGlobalTreeFactory m_GlobalTreeFactory;
        private readonly IGlobalDataBlockInterfaceMechanism m_GlobalDataBlockInterface;
        /// <summary>
        /// Code blocks reachable from the runtime groups; used only for membership tests, so blocks
        /// reached along several call paths collapse to one entry.
        /// </summary>
        private readonly Lazy<HashSet<IOfflineBlockBase>> m_CalledCodeBlock;

        public CallAndAccessTreeLoader(ICodedTree codedTree, IGlobalTreeFactory globalTreeFactory,
            IGlobalDataBlockInterfaceMechanism globalDataBlockInterface)
        {
            m_CodedTree = codedTree;
            m_GlobalTreeFactory = globalTreeFactory;
            m_GlobalDataBlockInterface = globalDataBlockInterface;
            // Deferred, so RuntimeGroups are read during Protect at the first loading check that
            // gets past its exclusions, not at construction, and the walk then runs only once.
            m_CalledCodeBlock = new Lazy<HashSet<IOfflineBlockBase>>(() =>
                new HashSet<IOfflineBlockBase>(GetCalledInstructionBlocks(codedTree)));
        }

        public void Protect()
        {
            LoadGlobalAndCallTree();
            foreach (var instructionBlock in m_CodedTree.Where(t => !t.GenerationNeeded && t.IsOriginLibrary))
            {
                // Because the library is compiled as a standalone project, it cant know how global data blocks are accessed in the
                // the encapsulating top-level project. The access record is empty.
                var accessRecord = m_GlobalTreeFactory.CreateGlobalContextLocalAccessRecord();

                // Whether this compile interface member exists decides which extra group kinds are
                // produced and also sets the flag passed to the new context group.
                bool hasGlobalDataBlockContext =
                    instructionBlock.CompileInterface.HasCompileInterfaceMember(
                        CodedProtectionId.GlobalContextDbNumberVariableName);

                // The last argument records whether the compile interface holds the propagation
                // local; ToList runs the lazy iterator in GetGroupsForLibraryBlock once for each
                // block.
                m_CodedTree.GlobalAndCallTree.Add(instructionBlock,
                    m_GlobalTreeFactory.CreateBlockContextGroup(
                        instructionBlock,
                        accessRecord,
                        GetGroupsForLibraryBlock(instructionBlock, accessRecord, hasGlobalDataBlockContext)
                            .ToList(),
                        hasGlobalDataBlockContext,
                        instructionBlock.CompileInterface.HasCompileInterfaceMember(CodedProtectionId
                            .PropagationLocalName)));
            }
        }

        private void LoadGlobalAndCallTree()
        {
            // ToDictionary consumes the whole filter first, so LoadLazyInBackground is called for
            // every selected block before the loop body reads any Value.
            foreach (var instructionBlockStoragePair in m_CodedTree.Where(t => !t.GenerationNeeded && CompilerGeneratedBlockNeedsLoading(t))
                .ToDictionary(t => t, t => t.GlobalTreeStorage.GlobalAndCallTreeStorage.LoadLazyInBackground()))
            {
                m_CodedTree.GlobalAndCallTree.Add(instructionBlockStoragePair.Key,
                    LoadContext(instructionBlockStoragePair.Value.Value));
            }
        }

        /// <summary>
        /// Gets the global context groups of a library instruction block.
        /// </summary>
        /// <param name="instructionBlock">The library instruction block.</param>
        /// <param name="accessRecord">empty local access record of the library project.</param>
        /// <param name="hasGlobalContext">Whether the block has a global data block context.</param>
        /// <returns>global context groups of the library block.</returns>
        private IEnumerable<IGlobalContextGroup> GetGroupsForLibraryBlock(IInstructionBlock instructionBlock,
            IGlobalContextLocalAccessRecord accessRecord, bool hasGlobalContext)
        {
            // Groups come in a fixed order: CCorr groups first, then DCorr, virtual in/out and
            // array-reference groups (only with a global data block context), and static init
            // groups last. A block without that context yields only the first and last kinds.
            foreach (var group in m_GlobalDataBlockInterface.GetGroupsForCCorr(instructionBlock, accessRecord))
            {
                yield return group;
            }

            if (hasGlobalContext)
            {
                foreach (var group in m_GlobalDataBlockInterface.GetGroupsForDCorr(instructionBlock, accessRecord))
                {
                    yield return group;
                }

                // virtual inputs and outputs
                foreach (var group in m_GlobalDataBlockInterface.GetGroupsForVirtuaInOuts(instructionBlock, accessRecord))
                {
                    yield return group;
                }

                // referenced array 
                foreach (var group in
                    m_GlobalDataBlockInterface.GetGroupsForArrayReference(instructionBlock, accessRecord))
                {
                    yield return group;
                }
            }

            // statics
            foreach (var group in
                m_GlobalDataBlockInterface.GetGroupsForStaticInitOnlyForLibraryBlock(instructionBlock))
            {
                yield return group;
            }
        }

        /// <summary>
        /// Each runtime group is mapped to its instruction block, then expanded to that block plus
        /// every block it transitively calls.
        /// </summary>
        private IEnumerable<IFCodeBlock> GetCalledInstructionBlocks(ICodedTree codedTree)
        {
            return codedTree.RuntimeGroups.Select(codedTree.GetFob).SelectMany(GetCallsOf);
        }

        /// <summary>
        /// Depth-first walk that yields the caller's block before its callees' blocks, in call
        /// order. Calls to standard blocks are not followed.
        /// </summary>
        private static IEnumerable<IFCodeBlock> GetCallsOf(IInstructionBlock caller)
        {
            yield return (IFCodeBlock)caller.Block;
            
            foreach (var call in caller.Calls.Where(c => !(c.Callee.Block is IStandardBlock)))
            {
                // Tested for each call but depends only on the caller, so a discrepancy-time FC
                // yields itself and none of its callees.
                if (caller.Block is IFBlock callerAsFb && callerAsFb.FBlockExtension?.BlockName == FBlockExtensions.BlockName.FC_DiscrepancyTimeFc)
                {
                    continue;
                }

                foreach (var calledBlock in GetCallsOf(call.Callee))
                {
                    yield return calledBlock;
                }
            }
        }

        private bool CompilerGeneratedBlockNeedsLoading(IInstructionBlock instructionBlock)
        {
            // Standard blocks and the discrepancy-time FC are rejected before the reachable set is
            // read, so they never start its computation.
            if (instructionBlock.Block is IStandardBlock ||
                instructionBlock.Block is IFBlock fb && fb.FBlockExtension?.BlockName == FBlockExtensions.BlockName.FC_DiscrepancyTimeFc)
            {
                return false;
            }

            // A block is loaded only if all three hold: it has system origin, it is not a block
            // group global F context, and some runtime group reaches it.
            return instructionBlock.IsOriginSystem && !instructionBlock.IsBlockGroupGlobalFContext &&
                   m_CalledCodeBlock.Value.Contains(instructionBlock.Block);
        }

        /// <summary>
        /// Returns the stored group instance unchanged once the interface has checked it against
        /// the never-wire-to-itself rule; nothing is rebuilt from the storage.
        /// </summary>
        private IBlockContextGroup LoadContext(IGlobalAndCallTreeStorage globalAndCallTreeStorage)
        {
            var storedValueNeverWireToItselfBlockContextGroup = globalAndCallTreeStorage.BlockContextGroup;

            m_GlobalDataBlockInterface.CheckBlockContextGroupForCorrectNeverWireToItself(
                storedValueNeverWireToItselfBlockContextGroup);

            return storedValueNeverWireToItselfBlockContextGroup;
        }
    }
}
