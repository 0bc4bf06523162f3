/*
 * Reports a library call node whose called block is one of the names in m_SystemBlockNames, and
 * turns its called instance info into a plain call info from the factory. For a single instance,
 * the name checked is the function block of the instance data block. For a multi-instance, it is
 * the called library block's name.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class UsedFSystemBlocksResolver : IUsedFSystemBlocksResolver
    {
        private readonly IKopFupBlFactory m_KopFupBlFactory;
        /// <summary>
        /// Matched with List.Contains, so a block name must agree exactly, including case.
        /// </summary>
        private readonly List<string> m_SystemBlockNames = new List<string>{"F_ACK_GL", "F_ACK_OP"};

        public UsedFSystemBlocksResolver(IKopFupBlFactory kopFupBlFactory)
        {
            // Throws ArgumentNullException when no factory is given, because every reported block
            // is built through it.
            if (kopFupBlFactory == null)
            {
                throw new ArgumentNullException("kopFupBlFactory");
            }
            m_KopFupBlFactory = kopFupBlFactory;
        }

        /// <summary>
        /// An iterator: nothing runs, including the cast, until the result is enumerated. It yields
        /// at most one entry per node.
        /// </summary>
        public IEnumerable<IPlainCallInfo> ResolveFSystemBlocks(IFNode fNode)
        {
            if (fNode.IsCall && fNode.IsLibraryCall)
            {
                var libraryCallNode = (IFLibraryCallNode) fNode;
                // HasCalledInstanceInfo is checked first because IsSystemBlock reads
                // CalledInstanceInfo without checking it.
                if (libraryCallNode.Connections.HasCalledInstanceInfo && IsSystemBlock(libraryCallNode))
                {
                    yield return m_KopFupBlFactory.CreatePlainCallInfo(libraryCallNode.Connections.CalledInstanceInfo);
                }
            }
        }

        private bool IsSystemBlock(IFLibraryCallNode libraryCallNode)
        {
            var calledInstanceInfo = libraryCallNode.Connections.CalledInstanceInfo;
            if (!calledInstanceInfo.IsMultiInstance)
            {
                return m_SystemBlockNames.Contains(calledInstanceInfo.InstanceDataBlock.FunctionBlock.BlockName);
            }
            return m_SystemBlockNames.Contains(libraryCallNode.CalledLibBlock.Name);
        }
    }
}
