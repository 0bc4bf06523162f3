/*
 * Supplies one filter predicate that picks out instruction blocks belonging to an instanced OPC UA
 * provider, judged by the provider schema's block across all plain trees of the coded tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    class OpcUaProviderCodedSystemSignatureBlockFilterPlugin : ISystemSignatureBlockFilterPlugin
    {
        #region ISystemSignatureBlockFilterPlugin

        public IEnumerable<Func<IInstructionBlock, bool>> GetBlockFilter(ICodedTree codedTree)
        {
                // The lambda captures codedTree. Each call re-scans every plain tree's used
                // providers and returns true as soon as one instanced provider's schema block
                // equals the instruction block's Block. It returns false if no provider is used.
                return new List<Func<IInstructionBlock, bool>>()
                {
                    t => codedTree.PlainTrees.SelectMany(x => x.GetServerSupplement().UsedFOpcUaProviders.Where(p => p.HasInstance)).Any(z => z.Schema.Block.Equals(t.Block))
                };
        }

        #endregion
    }
}
