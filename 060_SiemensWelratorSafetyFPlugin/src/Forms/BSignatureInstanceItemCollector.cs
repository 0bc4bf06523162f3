/*
 * Collects the B-signatures of the calls made from one F-block. If the block's extension is a
 * plain block that has a coded counterpart, that coded block is looked up in the coded tree
 * instead. Each result is still attributed to the block passed in. For every call that has a
 * callable, a signature mapping is created with index 0 and its signature fetched or created.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureInstanceItemCollector : BSignatureItemCollector
    {
        public BSignatureInstanceItemCollector(IIdentifierMappingFactory identifierMappingFactory) : base(identifierMappingFactory)
        {
        }


        public override IEnumerable<IBSignatureFinderResult> Collect(ICodedTree codedTree, IFBlock block)
        {
            IList<IBSignatureFinderResult> results = new List<IBSignatureFinderResult>();
            CollectInstanceSignatures(codedTree, block, results);
            return results;
        }


        private void CollectInstanceSignatures(ICodedTree codedTree, IFBlock fBlock, IList<IBSignatureFinderResult> results)
        {
            IFBlock fBlockToUse = fBlock;
            // Falls back to the given block unless all three conditions hold; the casts run only
            // after the short-circuited is-check has succeeded.
            if ((fBlock.HasBlockExtension == true) && (fBlock.FBlockExtension is IFPlainBlock == true)
                && ((IFPlainBlock)fBlock.FBlockExtension).HasCodedBlock)
            {
                fBlockToUse = ((IFPlainBlock)fBlock.FBlockExtension).CodedBlock.FBlock;               
            }

            // A block not found in the coded tree gives an empty list rather than an error.
            if (codedTree.TryGetInstructionBlock(fBlockToUse, out IInstructionBlock instructionBlock))
            {
                IEnumerable<ICallable> callables = instructionBlock.Calls.Where(t => t.HasCallable).Select(t => t.Callable);
                foreach (ICallable callable in callables)
                {
                    // The result holds the block passed to Collect, not the coded block used for
                    // the lookup and mapping.
                    BSignatureFinderResult bSig = new(
                        fBlock,
                        IdentifierMappingFactory.CreateBSignatureMapping(fBlockToUse, callable, 0).GetOrCreateBSignature());
                    results.Add(bSig);
                }
            }
        }
    }
}
