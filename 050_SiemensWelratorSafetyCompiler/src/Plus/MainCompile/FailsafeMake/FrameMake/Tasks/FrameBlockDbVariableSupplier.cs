/*
 * Fills value data-block variables into a coded tree in two phases. First every call value supply
 * is asked for its supply infos over the same plain trees. Then each collected info is handed in
 * order to the value DB blocks supplier together with the coded tree. All infos are gathered
 * before any is applied.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValues;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FrameBlockDbVariableSupplier : IFrameBlockDbVariableSupplier
    {
        private readonly IEnumerable<IPlainTree> m_PlainTrees;
        private readonly IList<ICallValueSupply> m_CallValueSupplies;
        private readonly IValueDbBlocksSupplier m_BlocksSupplier;

        public FrameBlockDbVariableSupplier(IEnumerable<IPlainTree> plainTrees, IList<ICallValueSupply> callValueSupplies, IValueDbBlocksSupplier blocksSupplier)
        {
            m_PlainTrees = plainTrees;
            // Both collaborators used by Supply are null-checked here. The plain trees are passed
            // on to each supply unchecked.
            m_CallValueSupplies = callValueSupplies ?? throw new ArgumentNullException(nameof(callValueSupplies));
            m_BlocksSupplier = blocksSupplier ?? throw new ArgumentNullException(nameof(blocksSupplier));
        }

        public void Supply(ICodedTree codedTree)
        {
            var valueSupplyInfos = new List<ValueSupplyInfo>();

            // Infos keep supply order and then the order each supply returns. Duplicates are not
            // removed.
            foreach (var supplier in m_CallValueSupplies)
            {
                var supplyInfos = supplier.GetValuesDbSupplyInfos(m_PlainTrees);
                valueSupplyInfos.AddRange(supplyInfos);
            }

            // With no supplies, or supplies that return nothing, the coded tree is left untouched.
            foreach (var supplyInfo in valueSupplyInfos)
            {
                m_BlocksSupplier.Supply(supplyInfo, codedTree);
            }
        }
    }
}
