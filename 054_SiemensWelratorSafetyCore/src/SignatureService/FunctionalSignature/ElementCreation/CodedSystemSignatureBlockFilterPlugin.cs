/*
 * Supplies three block predicates based on the coded tree: IsFob, cover blocks of the modules
 * taken from AllUsedFModules, and communication cover blocks of AllUsedFCommunications. The caller
 * decides how these predicates are combined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// The Plugin to filter necessary coded bloacks before parsing
    /// </summary>
    internal class CodedSystemSignatureBlockFilterPlugin : ISystemSignatureBlockFilterPlugin
    {

        /// <summary>
        /// The lambdas capture codedTree, so the used modules and communications are read each time
        /// a predicate runs, not when the list is built.
        /// </summary>
        public IEnumerable<Func<IInstructionBlock, bool>> GetBlockFilter(ICodedTree codedTree)
        {
            return new List<Func<IInstructionBlock, bool>>
            {
                t => t.IsFob,
                t => t.IsUsedCoverBlock(codedTree.AllUsedFModules.Select(m => m.FModule)),
                t => t.IsUsedComCoverBlock(codedTree.AllUsedFCommunications)
            };
        }
    }
}
