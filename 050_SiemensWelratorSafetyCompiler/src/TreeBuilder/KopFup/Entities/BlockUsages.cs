/*
 * Describes one use of a block: the block, the usage type, two parameter flags, the network
 * display number, the runtimegroup and an ident. The first constructor takes these values directly
 * and stores no node. The second takes a node and reads the ident, network display number and
 * runtimegroup from that node and its FNet. Callers must test HasNode before reading Node, because
 * Node throws when no node was given.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class BlockUsages : IBlockUsages
    {
        private readonly IFNode m_FNode;

        public BlockUsages(IFBlock block, UsageType usage, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup usedInRuntimegroup, IIdentWrapper identWrapper)
        {
            UsedInBlock = block;
            Usage = usage;
            IsLibraryParameterWithAllowedStandardReadWrite = isLibraryParameterWithAllowedStandardReadWrite;
            IsAckOpParameter = isAckOpParameter;
            // Leaving the node null is what makes HasNode false for usages built this way.
            m_FNode = null;
            NetworkDisplayNumber = networkDisplayNumber;
            UsedInRuntimegroup = usedInRuntimegroup;
            Ident = identWrapper;
        }

        public BlockUsages(IFBlock block, UsageType usage, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, IFNode node)
        {
            UsedInBlock = block;
            Usage = usage;
            IsLibraryParameterWithAllowedStandardReadWrite = isLibraryParameterWithAllowedStandardReadWrite;
            IsAckOpParameter = isAckOpParameter;
            m_FNode = node;
            // The node and its FNet are dereferenced here, so passing a null node throws a
            // NullReferenceException.
            Ident = node.Ident;
            NetworkDisplayNumber = node.FNet.NetworkDisplayNumber;
            UsedInRuntimegroup = node.FNet.Runtimegroup;
        }

        public IFBlock UsedInBlock { get; }

        public UsageType Usage { get; }

        public bool HasNode => m_FNode != null;

        public bool IsLibraryParameterWithAllowedStandardReadWrite { get; }

        public bool IsAckOpParameter { get; }

        public IFNode Node
        {
            get
            {
                // Guards against handing out null, so a missing node shows up as a clear error.
                if (!HasNode)
                {
                    throw new InvalidOperationException("This block usage has no node. Ask HasNode before access.");
                }
                return m_FNode;
            }
        }

        public int NetworkDisplayNumber { get; }

        public IFRuntimegroup UsedInRuntimegroup { get; }

        public IIdentWrapper Ident { get; }
    }
}
