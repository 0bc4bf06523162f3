using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Opns.XMLUtil;
using Siemens.Automation.Opns.XMLUtil.Node;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System.Linq;
using System.Xml;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// One end of a GRAPH connection: either a reference to a step, transition or branch, or the
    /// end marker.
    /// </summary>
    public class NodeTOpns
    {
        #region Properties

        /// <summary>
        /// Represents a connectable GRAPH node.
        /// </summary>
        public IConnectableOpns ConnectableOpns
        {
            get;
            set;
        }

        /// <summary>
        /// Represents GRAPH node which is the last one in STEP7 Graph branch. 
        /// </summary>
        public bool IsEndConnection
        {
            get;
            set;

        }
        #endregion


        #region Import methods
        /// <summary>
        /// Imports one Graph connection.
        /// </summary>
        /// <param name="xmlReader">The reader containing the Graph connection.</param>
        /// <param name="elementName">The name of the element enclosing the Graph connection.</param>
        /// <param name="parentUId">The UId of the parent element.</param>
        /// <returns>The imported Graph connecection.</returns>
        /// <exception cref="ArgumentNullException">Thrown when provided XML reader is null.</exception>
        public static NodeTOpns Import(XmlReader xmlReader, string elementName, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException(nameof(xmlReader));
            }

            // Moves from the subtree's initial position onto the enclosing element.
            xmlReader.MoveToContent();

            NodeTOpns graphConnection = new NodeTOpns();

            // Read until <NodeT>
            xmlReader.Read();

            // Reads children until the closing tag of elementName; every child, known or not, is
            // skipped, so unknown elements are ignored silently.
            while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != elementName)
            {
                switch (xmlReader.Name)
                {
                    case "StepRef":
                        // If several reference elements are present, the last one wins.
                        graphConnection.ConnectableOpns = StepRefOpns.Import(xmlReader.ReadSubtree(), parentUId);
                        break;
                    case "TransitionRef":
                        graphConnection.ConnectableOpns = TransitionRefOpns.Import(xmlReader.ReadSubtree(), parentUId);
                        break;
                    case "BranchRef":
                        graphConnection.ConnectableOpns = BranchRefOpns.Import(xmlReader.ReadSubtree(), parentUId);
                        break;
                    case "EndConnection":
                        graphConnection.IsEndConnection = true;
                        break;
                }
                xmlReader.Skip();
            }

            return graphConnection;
        }
        #endregion


        #region Create methods
        /// <summary>
        /// Resolves the node of one Graph connection within a sequence.
        /// </summary>
        /// <param name="sequence">The sequence in which the connected node is looked up.</param>
        /// <param name="nodeTOpns">The graph connection whose node should be resolved.</param>
        /// <param name="isNodeEnd">Indicates wheather the other side of the connection is last node in branch.</param>
        /// <param name="parentUId">The UId of the parent element.</param>
        /// <returns>The connected node, or null if none was found.</returns>
        /// <exception cref="ArgumentNullException">Thrown when provided sequence or graph connection is null.</exception>
        public static IConnectable Create(ISequence sequence
            , NodeTOpns nodeTOpns
            , out bool isNodeEnd
            , string parentUId)
        {
            if (sequence == null)
            {
                throw new System.ArgumentNullException(nameof(sequence));
            }
            if (nodeTOpns == null)
            {
                throw new System.ArgumentNullException(nameof(nodeTOpns));
            }

            IConnectable nodeT = null;

            // An end connection resolves to no node; callers must check isNodeEnd rather than a
            // null result.
            if (nodeTOpns.IsEndConnection)
            {
                isNodeEnd = true;
            }
            else
            {
                isNodeEnd = false;
                // ConnectableOpns must be set when IsEndConnection is false, otherwise this
                // throws.
                switch (nodeTOpns.ConnectableOpns.NodeType)
                {
                    case ConnectionNodeType.Step:
                        // Lookup by number; a missing number yields null, and a duplicate number
                        // yields the first match.
                        nodeT = sequence.Steps.Where(step => step.Number == nodeTOpns.ConnectableOpns.Number).FirstOrDefault();
                        break;
                    case ConnectionNodeType.Transition:
                        nodeT = sequence.Transitions.Where(transition => transition.Number == nodeTOpns.ConnectableOpns.Number).FirstOrDefault();
                        break;
                    case ConnectionNodeType.Branch:
                        nodeT = sequence.Branches.Where(branch => branch.Number == nodeTOpns.ConnectableOpns.Number).FirstOrDefault();
                        break;
                    default:
                        break;
                }
            }

            return nodeT;
        }

        /// <summary>
        /// inRef and outRef are only used for branches.
        /// </summary>
        public static NodeTOpns Fill(IConnectable node, int? inRef = null, int? outRef = null)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node));
            }

            var graphConnection = new NodeTOpns();

            IStep step = node as IStep;
            if(step != null)
            {
                graphConnection.ConnectableOpns = StepRefOpns.Fill(step);
            }

            ITransition transition = node as ITransition;
            if (transition != null)
            {
                graphConnection.ConnectableOpns = TransitionRefOpns.Fill(transition);
            }

            IBranch branch = node as IBranch;
            if(branch != null)
            {
                graphConnection.ConnectableOpns = BranchRefOpns.Fill(branch, inRef, outRef);
            }
            // Not in an else chain: a node implementing several of these interfaces keeps the last
            // matching reference, and the end flag is added on top of it.
            IEndElement endElement = node as IEndElement;
            if(endElement != null)
            {
                graphConnection.IsEndConnection = true;
            }

            return graphConnection;

        }
        #endregion
        #region Export methods
        /// <summary>
        /// Exports one Graph connection.
        /// </summary>
        /// <param name="xmlWriter">The writer for writing data into export files.</param>
        /// <param name="flags">The export flags.</param>
        /// <param name="nodeTOpns">The Graph connection which should be exported.</param>
        /// <exception cref="ArgumentNullException">Thrown when provided writer or graph connection is null.</exception>
        public static void Export(XmlWriter xmlWriter, BlockLogic.CompileUnitExportFlags flags, NodeTOpns nodeTOpns)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException(nameof(xmlWriter));
            }
            if (nodeTOpns == null)
            {
                throw new System.ArgumentNullException(nameof(nodeTOpns));
            }

            // The end marker takes precedence; a reference set alongside it is not written.
            if (nodeTOpns.IsEndConnection)
            {
                xmlWriter.WriteElementString("EndConnection", string.Empty);
            }
            else
            {
                StepRefOpns stepRefOpns = nodeTOpns.ConnectableOpns as StepRefOpns;
                if ((object)stepRefOpns != null)
                {
                    StepRefOpns.Export(xmlWriter, flags, stepRefOpns);
                }
                else
                {
                    TransitionRefOpns transitionRefOpns = nodeTOpns.ConnectableOpns as TransitionRefOpns;
                    if ((object)transitionRefOpns != null)
                    {
                        TransitionRefOpns.Export(xmlWriter, flags, transitionRefOpns);
                    }
                    else
                    {
                        // A reference of any other type writes nothing.
                        BranchRefOpns branchRefOpns = nodeTOpns.ConnectableOpns as BranchRefOpns;
                        if ((object)branchRefOpns != null)
                        {
                            BranchRefOpns.Export(xmlWriter, flags, branchRefOpns);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
