/*
 * Supplies two predicates that mark an instruction block as part of an OPC UA consumer, one
 * matching response schema blocks and one matching request schema blocks of consumers used in any
 * plain tree.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerCodedSystemSignatureBlockFilterPlugin : ISystemSignatureBlockFilterPlugin
    {
        public IEnumerable<Func<IInstructionBlock, bool>> GetBlockFilter(ICodedTree codedTree)
        {
            // Each predicate rescans every plain tree of the captured coded tree on each call, so
            // the answer reflects the tree at call time and costs a full scan per block tested.
            var filterList = new List<Func<IInstructionBlock, bool>>()
            {
                t => codedTree.PlainTrees.SelectMany(x => x.GetClientSupplement().UsedFOpcUaConsumers.Where(p => p.HasResponseInstance))
                    .Any(z => z.ResponseSchema.Block.Equals(t.Block))
            };

            filterList.AddRange(new List<Func<IInstructionBlock, bool>>()
            {
                t => codedTree.PlainTrees.SelectMany(x => x.GetClientSupplement().UsedFOpcUaConsumers.Where(p => p.HasRequestInstance))
                    .Any(z => z.RequestSchema.Block.Equals(t.Block))
            });

            return filterList;
        }
    }
}
