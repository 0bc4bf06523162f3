/*
 * In every tree whose runtime group has a main safety block, finds the blocks that only call one
 * communication block name, FB13 or FB14, and maps each such block to that name. A candidate is
 * any plain source block except the main safety block whose instruction references include a valid
 * derived block of the Communication group. It is accepted when each non-empty network holds only
 * calls to that one name plus their operands, and the main safety block references it directly.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class CommBlocksAnalyzer : ICommBlocksAnalyzer
    {
        /// <summary>
        /// Names are tried in this order, and the first one a block passes is the one kept for it.
        /// </summary>
        private readonly IList<BlockName> m_ValidBlockNames = new List<BlockName>{BlockName.FB13, BlockName.FB14};

        public IDictionary<IFBlock, BlockName> Analyze(IEnumerable<IPlainTree> trees)
        {
            IDictionary<IFBlock, BlockName> result = new Dictionary<IFBlock, BlockName>();

            // Trees without a main safety block are skipped; all trees fill the one shared result
            // dictionary.
            foreach (var fPlainTree in trees.Where(x => x.Runtimegroup.MainBlocks.HasMainSafetyBlock))
            {
                AnalyzeFPlainTreeForPureCommBlocks(fPlainTree, result);
            }

            return result;
        }

        private void AnalyzeFPlainTreeForPureCommBlocks(IPlainTree tree, IDictionary<IFBlock, BlockName> commBlocks)
        {
            var blockReferenceResolver = tree.BlockReferenceResolver;
            var mainSafetyBlock = tree.Runtimegroup.MainBlocks.MainSafetyBlock;

            foreach (IFPlainSourceBlock plainSourceBlock in tree.GetAllPlainBlocks().OfType<IFPlainSourceBlock>().Where(t => t.FBlock != mainSafetyBlock))
            {
                IEnumerable<IFInstructionReference> references = blockReferenceResolver
                    .GetBlockReferencesFor(plainSourceBlock.FBlock, BlockReferenceType.NODE)
                    .OfType<IFInstructionReference>();
                if (references.Any(t => t.DerivedFBlocks.Any(x => x.IsValid && x.FBlockExtension.Group == BlockGroup.Communication)))
                {
                    CheckIfBlockIsPureCommBlocksCaller(tree, plainSourceBlock.FBlock, mainSafetyBlock, commBlocks);
                }
            }
        }

        private void CheckIfBlockIsPureCommBlocksCaller(IPlainTree tree, IFBlock callerBlock, IFBlock mainSafetyBlock, IDictionary<IFBlock, BlockName> commBlocks)
        {
            // Finds the code block whose plain source block belongs to the caller; SingleOrDefault
            // throws if more than one matches.
            var callerBlockContent = tree.GetAllCodeBlocks().SingleOrDefault(t => callerBlock.Equals(t.FPlainSourceBlock.FBlock));
            // Example: a block calling only FB14 fails the FB13 pass and is added with FB14. A
            // block calling FB13 in one network and FB14 in another fails both passes and is not
            // added.
            foreach (var blockName in m_ValidBlockNames)
            {
                if (!commBlocks.ContainsKey(callerBlock) && CheckIfOnlyCommBlockCallsInside(callerBlockContent, blockName) && IsCalledByMainSafety(tree, mainSafetyBlock, callerBlock))
                {
                    commBlocks.Add(callerBlock, blockName);
                }
            }
        }

        private bool IsCalledByMainSafety(IPlainTree tree, IFBlock mainSafetyBlock, IFBlock callerBlock)
        {
            // Only code block references returned for the main safety block itself count, so a
            // block reached only through another block is not accepted.
            return tree.BlockReferenceResolver.GetBlockReferencesFor(mainSafetyBlock, BlockReferenceType.NODE)
                .OfType<IFCodeBlockReference>()
                .Any(t => t.CodeBlock == callerBlock);
        }

        /// <summary>
        /// Empty networks are allowed; a network fails if it has several roots, any non-call node
        /// that is no operand of a call, or a call to a block of another name. A block with no
        /// networks passes.
        /// </summary>
        private bool CheckIfOnlyCommBlockCallsInside(IPlainSourceBlockContent currentBlockContent, BlockName expectedBlockName)
        {
            foreach (IFNet net in currentBlockContent.Nets)
            {
                if (net.HasMultiRoot)
                {
                    return false;
                }

                // The operands wired to a call's parameters belong to that call.
                var callOperands = new HashSet<IFNode>(net.FNodes.Where(t => t.IsCall).SelectMany(t => t.Connections.AllNonRoutableNodes));
                // Example: a network holding one call and the nodes wired to its parameters has no
                // other nodes; an extra node not wired to any call makes the block fail.
                bool hasOtherNodes = net.FNodes.Any(t => !t.IsCall && !callOperands.Contains(t));
                bool hasOtherCommBlocks = net.FNodes.Any(t => t.IsCall && t.Connections.Callable.CalledCodeBlock.FBlockExtension.BlockName != expectedBlockName);
                if (net.FNodes.Any() && (hasOtherNodes || hasOtherCommBlocks))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
