/*
 * Supplies, for a requested Block, the wiring state element containers that frame generation
 * iterates over. The constructor fills one lookup from Block to producer function. The six cover
 * blocks draw call infos from the call wiring values supply. RcvDp and SendDp are built from
 * called instance DBs of the coupler RX or TX blocks. The eight time-consuming blocks share one
 * producer that filters the cached time-consuming calls by the block last passed to Enumerate.
 * Extensions may add further mappings. GetAckOps is independent of the lookup and reads the ack-op
 * mapping of the plain tree's runtime group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.ProgramStructure.BlockCreation.Tasks;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.ProgramStructure.BlockCreation.Tasks.ApplicationBlock;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.ProgramStructure.BlockCreation.Tasks.ApplicationGroup;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Block = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class ForeachSupply : IForeachSupply
    {
        /// <summary>
        /// Built once in the constructor, with the built-in entries first and extension entries
        /// after them; Enumerate only reads it.
        /// </summary>
        private Dictionary<Block, Func<IEnumerable<WiringStateElementContainer>>> m_MappingFuncs;

        private readonly ICallWiringValuesSupply m_CallWiringValuesSupply;
        private readonly ITimeConsumingSupply m_TimeConsumingSupply;
        private readonly IPlainTree m_PlainTree;
        private readonly ICodedTree m_CodedTree;

        /// <summary>
        /// Set by Enumerate and read by the GetTimeConsuming filter; it is what distinguishes the
        /// eight time-consuming blocks that share one producer.
        /// </summary>
        private Block m_Block;

        public ForeachSupply(
            IPlainTree plainTree,
            ICodedTree codedTree,
            ICallWiringValuesSupply callWiringValuesSupply,
            ITimeConsumingSupply timeConsumingSupply,
            IEnumerable<IDslExtension> dslModuleExtensions)
        {
            m_CallWiringValuesSupply = callWiringValuesSupply ?? throw new ArgumentNullException(nameof(callWiringValuesSupply));
            m_TimeConsumingSupply = timeConsumingSupply ?? throw new ArgumentNullException(nameof(timeConsumingSupply));
            m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));

            // Each built-in key appears once; the time-consuming entries all point at
            // GetTimeConsuming, which tells them apart through m_Block rather than through a
            // separate method.
            m_MappingFuncs = new Dictionary<Block, Func<IEnumerable<WiringStateElementContainer>>>
            {
                { Block.InputCover, GetInputCover },
                { Block.InOutInCover, GetInOutInCover },
                { Block.InOutOutCover, GetInOutOutCover },
                { Block.OutputCover, GetOutputCover },
                { Block.ComRcvCover, GetComRcvCover },
                { Block.ComSendCover, GetComSendCover },
                { Block.RcvDp, GetRcvDps },
                { Block.SendDp, GetSendDps },
                { Block.TEstop, GetTimeConsuming },
                { Block.TFullTest, GetTimeConsuming },
                { Block.TStart, GetTimeConsuming },
                { Block.TCheckEdges, GetTimeConsuming },
                { Block.TSupplyF, GetTimeConsuming },
                { Block.TCheckUp, GetTimeConsuming },
                { Block.TSupplyT, GetTimeConsuming },
                { Block.TMasterControl, GetTimeConsuming },
            };
            // Dictionary.Add throws ArgumentException if an extension supplies a block already
            // mapped, whether by a built-in entry or by an earlier extension.
            foreach (IDslExtension dslModuleExtension in dslModuleExtensions)
            {
                // The extension receives the same call wiring values supply, so its producers can
                // pull call infos the way the built-in cover producers do.
                foreach (var mapping in dslModuleExtension.GetForeachSupplyMappingContainers(m_CallWiringValuesSupply))
                {
                    m_MappingFuncs.Add(mapping.Key, mapping.Value);
                }
            }
        }

        /// <summary>
        /// The block must have a mapping, or the indexer throws KeyNotFoundException.
        /// </summary>
        public IEnumerable<WiringStateElementContainer> Enumerate(Block block)
        {
            // This must be assigned before invoking the producer. Because GetTimeConsuming returns
            // a deferred Where, m_Block is read only when the result is enumerated, so that result
            // should be consumed before Enumerate is called again with another block.
            m_Block = block;
            return m_MappingFuncs[block].Invoke();
        }

        public IEnumerable<IBlockEvtalinble> GetAckOps()
        {
            IDictionary<IBlockEvtalinble, IBlockEvtalinble> mapping;
            // Only the keys of the found mapping are returned; when the runtime group has no
            // mapping, the result is a new empty list rather than null.
            if (m_CodedTree.UsedSystemBlocks.TryGetPlainCodedUserAckOpsForRuntimegroup(m_PlainTree.Runtimegroup, out mapping))
            {
                return mapping.Select(p => p.Key);
            }
            return new List<IBlockEvtalinble>();
        }

        private IEnumerable<WiringStateElementContainer> GetRcvDps()
        {
            // Only coupler RX instance DBs that are actually called contribute; see FindDps.
            return WiringStateElementContainerFactory.Create(Block.RcvDp, FindDps(BlockName.FTpcCouplerRX));
        }

        private IEnumerable<WiringStateElementContainer> GetSendDps()
        {
            return WiringStateElementContainerFactory.Create(Block.SendDp, FindDps(BlockName.FTpcCouplerTX));
        }

        private IEnumerable<WiringStateElementContainer> GetInputCover()
        {
            return WiringStateElementContainerFactory.Create(Block.InputCover, m_CallWiringValuesSupply.GetCallInfosInputCover());
        }

        private IEnumerable<WiringStateElementContainer> GetInOutInCover()
        {
            return WiringStateElementContainerFactory.Create(Block.InOutInCover, m_CallWiringValuesSupply.GetCallInfosInOutInCover());
        }

        private IEnumerable<WiringStateElementContainer> GetInOutOutCover()
        {
            return WiringStateElementContainerFactory.Create(Block.InOutOutCover, m_CallWiringValuesSupply.GetCallInfosInOutOutCover());
        }

        private IEnumerable<WiringStateElementContainer> GetOutputCover()
        {
            return WiringStateElementContainerFactory.Create(Block.OutputCover, m_CallWiringValuesSupply.GetCallInfosOutputCover());
        }

        private IEnumerable<WiringStateElementContainer> GetComSendCover()
        {
            return WiringStateElementContainerFactory.Create(Block.ComSendCover, m_CallWiringValuesSupply.GetCallInfosComSendCover());
        }

        private IEnumerable<WiringStateElementContainer> GetComRcvCover()
        {
            return WiringStateElementContainerFactory.Create(Block.ComRcvCover, m_CallWiringValuesSupply.GetCallInfosComRcvCover());
        }

        private IEnumerable<WiringStateElementContainer> GetTimeConsuming()
        {
            // This compares each cached container's own time-consuming block with m_Block, so for
            // example Enumerate(Block.TStart) yields only the containers whose
            // GetTimeConsumingBlock() is TStart.
            return m_TimeConsumingSupply.TimeConsumingCalls.Where(t => t.GetTimeConsumingBlock() == m_Block);
        }

        /// <summary>
        /// Collects eagerly, in the plain tree's instance DB order, the coded callable of every
        /// instance DB whose block extension has the given name. Instance DBs that are never called
        /// are skipped, so an unused coupler produces no container.
        /// </summary>
        private IEnumerable<ICallable> FindDps(BlockName blockName)
        {
            List<ICallable> callables = new List<ICallable>();
            foreach (IFInstanceDataBlock idb in m_PlainTree.GetAllInstanceDbs().Where(t => t.FBlockExtension.BlockName == blockName))
            {
                if (m_PlainTree.IsCalledIdb(idb))
                {
                    ICallable callable = m_CodedTree.GetCallableFor(idb);
                    callables.Add(callable);
                }
            }
            return callables;
        }
    }
}
