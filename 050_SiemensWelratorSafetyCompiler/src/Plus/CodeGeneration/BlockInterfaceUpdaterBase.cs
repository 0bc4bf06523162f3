/*
 * Updates block interfaces for a compile run. UpdateInterfaces resets the shared
 * IInterfaceUpdateState and takes the root blocks from the subclass through GetBlocksToUpdate. It
 * passes each root block to the state's UpdateBlock. When that call returns false, the
 * multi-instance dependencies are walked depth-first, and the function blocks found are updated
 * before the root block is updated again. Once every block has been handled, the state's
 * invalid-block sets are turned into error feedback entries, and the compile is cancelled if there
 * is at least one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// Subclasses only choose which blocks are updated, and in what order; the dependency walk and
    /// the error reporting are shared here.
    /// </summary>
    internal abstract class BlockInterfaceUpdaterBase : IBlockInterfaceUpdater
    {
        private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;
        /// <summary>
        /// This state is shared with the whole update pass: it is reset, written by every
        /// UpdateBlock call and read afterwards to decide on errors.
        /// </summary>
        private readonly IInterfaceUpdateState m_InterfaceUpdateState;
        protected IEnumerable<IBlockEvtalinble> Evtalinbles { get; }

        protected BlockInterfaceUpdaterBase(IEnumerable<IBlockEvtalinble> evtalinbles, ICompileFeedbackProvider compileFeedbackProvider, IInterfaceUpdateState interfaceUpdateState)
        {
            if (evtalinbles == null) throw new ArgumentNullException(nameof(evtalinbles));
            if (compileFeedbackProvider == null) throw new ArgumentNullException(nameof(compileFeedbackProvider));
            Evtalinbles = evtalinbles;
            m_CompileFeedbackProvider = compileFeedbackProvider;
            m_InterfaceUpdateState = interfaceUpdateState;
        }

        /// <summary>
        /// The order Reset, per-block updates, error check must be kept, because the error check
        /// reads only what the state gathered during this loop.
        /// </summary>
        public void UpdateInterfaces()
        {
            m_InterfaceUpdateState.Reset();

            foreach (IOfflineBlockBase offlineBlockBase in GetBlocksToUpdate())
            {
                UpdateInterface(offlineBlockBase);
            }

            PrintCompileErrorMessagesAndAbortIfNeeded();
        }


        /// <summary>
        /// Yields in post-order: dependencies first, then the target, so a block always comes after
        /// everything it depends on. Example: if A holds a multi-instance of B and B holds one of
        /// C, the result is C, B, A. A block already in seenBlocks yields nothing, which stops
        /// cycles and yields a shared dependency only once. The iterator is lazy and fills
        /// seenBlocks as it is enumerated, so enumerating it again with the same set yields
        /// nothing.
        /// </summary>
        protected IEnumerable<IOfflineBlockBase> ResolveDependencies(IOfflineBlockBase targetBlock, HashSet<IOfflineBlockBase> seenBlocks)
        {
            if (!seenBlocks.Contains(targetBlock))
            {
                seenBlocks.Add(targetBlock);
                HashSet<IOfflineBlockBase> directDependencies = GetDirectDependencies(targetBlock);
                foreach (IOfflineBlockBase directDependency in from z in directDependencies
                                                               from depend in ResolveDependencies(z, seenBlocks)
                                                               select depend)
                {
                    yield return directDependency;
                }

                yield return targetBlock;
            }
        }

        /// <summary>
        /// Collects the blocks behind the interface members filtered by
        /// DataMemberContext.NONE_INPUT_INOUT_OUTPUT_STATIC that are multi-instances; several
        /// members of the same block type give one entry.
        /// </summary>
        private HashSet<IOfflineBlockBase> GetDirectDependencies(IOfflineBlockBase block)
        {
            HashSet<IOfflineBlockBase> dependencies = new HashSet<IOfflineBlockBase>();
            foreach (IFDataMember member in block.BlockInterface.Children.Where(x => x.AreYouA(DataMemberContext.NONE_INPUT_INOUT_OUTPUT_STATIC)))
            {
                IOfflineBlockBase dependency;
                if (member.TryGetMultiInstanceBlock(out dependency))
                {
                    dependencies.Add(dependency);
                }
            }

            return dependencies;
        }


        /// <summary>
        /// The dependency walk runs only when UpdateBlock returns false for the block. ToList
        /// forces the lazy walk to finish before any further UpdateBlock call.
        /// </summary>
        private void UpdateInterface(IOfflineBlockBase block)
        {
            if (!m_InterfaceUpdateState.UpdateBlock((IFBlock)block))
            {
                AdaptBlockInterfaces(block, GetCodeBlocksOfInterface(block).ToList());
            }
        }


        /// <summary>
        /// The code blocks are updated in the order ResolveDependencies produced, and the block
        /// itself is passed to UpdateBlock again at the end.
        /// </summary>
        private void AdaptBlockInterfaces(IOfflineBlockBase block, IEnumerable<IFCodeBlock> codeBlocksOfInterfaces)
        {
            foreach (IFCodeBlock block1 in codeBlocksOfInterfaces)
            {
                m_InterfaceUpdateState.UpdateBlock(block1);
            }

            m_InterfaceUpdateState.UpdateBlock((IFBlock)block);
        }

        /// <summary>
        /// The two error kinds exclude each other: data-block errors are reported only when there
        /// are no invalid KHP blocks.
        /// </summary>
        private void PrintCompileErrorMessagesAndAbortIfNeeded()
        {
            List<IFeedbackEntry> compileErrorMessages = new List<IFeedbackEntry>();

            if (m_InterfaceUpdateState.ContainsInvalidKhpBlocks)
            {
                foreach (IFCodeBlock defectKhpBlock in m_InterfaceUpdateState.InvalidUpdatedUserKhpBlocks)
                {
                    IFBlock representingBlock = GetRepresentingBlock(defectKhpBlock);
                    IFeedbackEditorDefinition commonEditorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(representingBlock);
                    compileErrorMessages.Add(FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Compile, representingBlock),
                                                                                      Siemens.Automation.CommonServices.MessageClass.Error,
                                                                                      FeedbackMessage.F_CI_ALARM_BLOCK_INTERFACE_UPDATE_INCOMPATIBLE,
                                                                                      representingBlock.Cpu,
                                                                                      commonEditorDefinition,
                                                                                      representingBlock.BlockName));
                }
            }
            else if (m_InterfaceUpdateState.ContainsInvalidUpdateDataBlock)
            {
                foreach (IFDataBlock defectDataBlock in m_InterfaceUpdateState.InvalidUpdatedDataBlocks)
                {
                    IFBlock representingBlock = GetRepresentingBlock(defectDataBlock);
                    IFeedbackEditorDefinition commonEditorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(representingBlock);
                    compileErrorMessages.Add(FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Compile, representingBlock),
                                                                                      Siemens.Automation.CommonServices.MessageClass.Error,
                                                                                      FeedbackMessage.F_CI_ALARM_SMALLER_GREATER,
                                                                                      representingBlock.Cpu,
                                                                                      commonEditorDefinition,
                                                                                      $"{representingBlock.BlockName}[{defectDataBlock.BlockName}]"));
                }
            }

            // An empty list leaves the compile running.
            if (compileErrorMessages.Any())
            {
                m_CompileFeedbackProvider.CompileFeedback.CancelCompile(compileErrorMessages);
            }
        }

        /// <summary>
        /// A new seen-set on each call means every root block gets its full dependency chain, even
        /// when an earlier root block already visited part of it.
        /// </summary>
        private IEnumerable<IFCodeBlock> GetCodeBlocksOfInterface(IOfflineBlockBase block)
        {
            HashSet<IOfflineBlockBase> seenDependencies = new HashSet<IOfflineBlockBase>();
            IEnumerable<IOfflineBlockBase> resolvedDependencies = ResolveDependencies(block, seenDependencies);
            foreach (IOfflineBlockBase dependency in resolvedDependencies)
            {
                IFFunctionBlock functionBlock;
                // Blocks that are neither function blocks nor instance data blocks are dropped
                // here.
                if (TryGetFunctionBlock(dependency, out functionBlock))
                {
                    yield return functionBlock;
                }
            }
        }


        /// <summary>
        /// A function block is returned as it is, and an instance data block is replaced by its
        /// FunctionBlock. The result is false for any other kind, or when FunctionBlock is null.
        /// </summary>
        private bool TryGetFunctionBlock(IOfflineBlockBase blockBase, out IFFunctionBlock functionBlock)
        {
            functionBlock = blockBase as IFFunctionBlock;
            if (functionBlock == null)
            {
                if (blockBase is IFInstanceDataBlock dataBlock)
                {
                    functionBlock = dataBlock.FunctionBlock;
                }
            }

            return functionBlock != null;
        }

        protected abstract IEnumerable<IOfflineBlockBase> GetBlocksToUpdate();

        /// <summary>
        /// When the block's FBlockExtension is an IFCodedBlock, errors are reported against its
        /// PlainBlock.FBlock. Otherwise, including when there is no extension, they are reported
        /// against the block itself.
        /// </summary>
        private IFBlock GetRepresentingBlock(IFBlock defectKhpBlock)
        {
            IFCodedBlock fCodedBlock = defectKhpBlock.FBlockExtension as IFCodedBlock;
            if (fCodedBlock == null)
                return defectKhpBlock;

            return fCodedBlock.PlainBlock.FBlock;
        }
    }
}
