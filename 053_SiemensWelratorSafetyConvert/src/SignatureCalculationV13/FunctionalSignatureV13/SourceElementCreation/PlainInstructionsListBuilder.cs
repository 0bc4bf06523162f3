/*
 * Flattens a block's nets into one ordered list of source elements, turning each node into a node
 * info through the factory. Label elements give jumps explicit targets. A start label is added
 * when the first net with nodes lacks its own label, and a net label is added before each net that
 * starts with one. An end label is added when any node is a return. The list otherwise follows net
 * order, then node order within each net.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IPlainInstructionsListBuilder = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation.IPlainInstructionsListBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.SourceElementCreation
{
    internal class PlainInstructionsListBuilder : IPlainInstructionsListBuilder
    {
        private readonly IFNodeInfoFactory m_FNodeInfoFactory;

        public PlainInstructionsListBuilder(IFNodeInfoFactory fNodeInfoFactory)
        {
            if (fNodeInfoFactory == null)
            {
                throw new ArgumentNullException("fNodeInfoFactory");
            }

            m_FNodeInfoFactory = fNodeInfoFactory;
        }

        public IEnumerable<ISourceElement> BuildInstructions(IPlainSourceBlockContent plainSourceBlockContent)
        {
            // This becomes true once any net contains a return node and then stays true, because
            // it is OR-combined per net.
            bool skipReduction = false;
            IList<ISourceElement> nodeInfosList = new List<ISourceElement>();

            // This runs before the loop so that the start label, when needed, is the first
            // element.
            EnsureInitialStartLabel(plainSourceBlockContent, nodeInfosList);

            foreach (IFNet net in plainSourceBlockContent.Nets)
            {
                if (net.StartsWithLabel)
                {
                    // First node in net is a label.
                    // Subsequent jumps and calls will jump to this address,
                    // ... so outputting an explicit label should help.
                    IFNodeInfo labelNodeInfo = BuildNetLabelNode(net);
                    nodeInfosList.Add(labelNodeInfo);
                }

                // Every net is still processed after a return was found, so all nodes are emitted.
                skipReduction |= AddNodesFromNet(nodeInfosList, net);
            }

            if (skipReduction)
            {
                // The end label is appended after all nets, so a return anywhere makes the list
                // end with it.
                nodeInfosList.Add(BuildEndLabelNode());
            }

            return nodeInfosList;
        }

        private void EnsureInitialStartLabel(IPlainSourceBlockContent plainSourceBlockContent, IList<ISourceElement> targetList)
        {
            // A block without nets gets no start label, and its returned list is empty.
            if (plainSourceBlockContent.Nets.Any())
            {
                // This falls back to the first net when no net has nodes. For example, with an
                // empty net followed by a labelled net with nodes, the second net is chosen, so no
                // start label is added.
                IFNet firstNetWithNodes = plainSourceBlockContent.Nets.FirstOrDefault(t => t.FNodes.Any()) ??
                                          plainSourceBlockContent.Nets.First();
                if (!firstNetWithNodes.StartsWithLabel)
                {
                    targetList.Add(BuildStartLabelNode());
                }
            }
        }

        private IFNodeInfo BuildNetLabelNode(IFNet fNet)
        {
            return BuildLabelNode(fNet.Label.VariableName);
        }

        private IFNodeInfo BuildStartLabelNode()
        {
            return BuildLabelNode("BlockStartAE4711BC0C414F09A05BE5FA909BEF9B");
        }

        private IFNodeInfo BuildEndLabelNode()
        {
            return BuildLabelNode("BlockEndAE4711BC0C414F09A05BE5FA909BEF9B");
        }

        private IFNodeInfo BuildLabelNode(string labelName)
        {
            return m_FNodeInfoFactory.GetLabelFNodeInfo(labelName);
        }

        /// <summary>
        /// Adds all nodes of the net to the nodes list.
        /// </summary>
        /// <returns>Returns true if one node is a return node.</returns>
        private bool AddNodesFromNet(IList<ISourceElement> nodesList, IFNet net)
        {
            bool skipReduction = false;
            foreach (IFNode node in net.FNodes)
            {
                nodesList.Add(m_FNodeInfoFactory.CreateFNodeInfo(node));

                // The node is added regardless; this flag only decides whether BuildInstructions
                // appends the end label.
                skipReduction |= IsReturn(node);

            }
            return skipReduction;
        }


        private bool IsReturn(IFNode node)
        {
            // If it is a RETN, no reduction possible because execution order must be preserved.
            return node.GateType == GateType.Return;
        }
    }
}
