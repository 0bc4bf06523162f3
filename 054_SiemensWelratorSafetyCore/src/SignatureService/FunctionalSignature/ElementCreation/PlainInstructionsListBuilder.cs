/*
 * Flattens a plain code block's nets into one ordered list of source elements. The list holds an
 * optional synthetic start label, then for each net its own label (when it starts with one)
 * followed by one element per node, and finally a synthetic end label if any node is a return
 * gate. Both label and node elements come from the injected factory, so this class only decides
 * their order and where labels go.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class PlainInstructionsListBuilder : IPlainInstructionsListBuilder
    {
        /// <summary>
        /// Fixed names for the synthetic labels placed before the first net's nodes and after the
        /// last net's nodes.
        /// </summary>
        private const string BlockStartLabelName = "BlockStartAE4711BC0C414F09A05BE5FA909BEF9B";
        private const string BlockEndLabelName = "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";

        public PlainInstructionsListBuilder(IFNodeInfoFactory fNodeInfoFactory)
        {
            // The factory is required because every element in the list, labels included, is
            // produced by it.
            if (fNodeInfoFactory == null)
            {
                throw new ArgumentNullException(nameof(fNodeInfoFactory));
            }

            m_FNodeInfoFactory = fNodeInfoFactory;
        }

        /// <summary>
        /// Builds a list of instructions on a given plain code representation.
        /// </summary>
        /// <param name="plainSourceBlockContent">The plain code representation to extract instructions from.</param>
        /// <returns>Returns an instruction list offering all details on the contained instructions in the provided order.</returns>
        public IEnumerable<ISourceElement> BuildInstructions(IPlainSourceBlockContent plainSourceBlockContent)
        {
            // Accumulated with |= over all nets, so a single return node anywhere in the block is
            // enough to append the end label.
            bool hasReturnNode = false;
            IList<ISourceElement> nodesList = new List<ISourceElement>();

            // This must run before the loop so that the synthetic start label, when needed, comes
            // before everything else.
            EnsureInitialStartLabel(plainSourceBlockContent, nodesList);

            foreach (IFNet net in plainSourceBlockContent.Nets)
            {
                // The net's own label is added before its nodes, so jumps to it land at the start
                // of that net.
                if (net.StartsWithLabel)
                {
                    IFNodeInfo fNodeInfo = BuildNetLabelNode(net);
                    nodesList.Add(fNodeInfo);
                }

                hasReturnNode |= AddNodesFromNet(nodesList, net);
            }

            // For example, nets [A without return, B with a return] give [start label if needed,
            // A's nodes, B's nodes, end label].
            if (hasReturnNode)
            {
                nodesList.Add(BuildEndLabelNode());
            }

            return nodesList;
        }

        private void EnsureInitialStartLabel(IPlainSourceBlockContent plainSourceBlockContent, IList<ISourceElement> targetList)
        {
            // With no nets nothing is added, so an empty block yields an empty list.
            if (plainSourceBlockContent.Nets.Any())
            {
                // Nets without nodes are skipped when looking for the first net. For example,
                // [labelled empty net, unlabelled net with nodes] still gets a start label, and
                // the empty net's label then follows it in the loop.
                var firstNet = plainSourceBlockContent.Nets.FirstOrDefault(t => t.FNodes.Any());
                if (firstNet == null)
                {
                    // If no net has nodes, the very first net decides whether a start label is
                    // needed.
                    firstNet = plainSourceBlockContent.Nets.First();
                }

                if (!firstNet.StartsWithLabel)
                {
                    targetList.Add(BuildStartLabelNode());
                }
            }
        }

        /// <summary>
        /// Builds syntetic start label fnode info for the first known label of the provided net.
        /// </summary>
        /// <param name="fNet">Instance of <see cref="IFNet"/>.</param>
        /// <returns>Returns the created instance of <see cref="IFNodeInfo"/>. </returns>
        private IFNodeInfo BuildNetLabelNode(IFNet fNet)
        {
            return BuildLabelNode(fNet.Label.VariableName);
        }

        private IFNodeInfo BuildStartLabelNode()
        {
            return BuildLabelNode(BlockStartLabelName);
        }

        private IFNodeInfo BuildEndLabelNode()
        {
            return BuildLabelNode(BlockEndLabelName);
        }

        private IFNodeInfo BuildLabelNode(string labelName)
        {
            return m_FNodeInfoFactory.GetLabelFNodeInfo(labelName);
        }

        private bool AddNodesFromNet(IList<ISourceElement> nodesList, IFNet net)
        {
            bool hasReturnNode = false;
            foreach (IFNode node in net.FNodes)
            {
                // One element is added per node, in net order.
                nodesList.Add(m_FNodeInfoFactory.CreateFNodeInfo(node));

                // Scanning continues after a return is found, so all later nodes are still added.
                hasReturnNode |= IsReturn(node);
            }

            return hasReturnNode;
        }

        private bool IsReturn(IFNode node)
        {
            return node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.Return;
        }

        private readonly Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfoFactory m_FNodeInfoFactory;
    }
}
