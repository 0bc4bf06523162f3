/*
 * Finds, for a node wired to a library call, the plain interface member of that call which the
 * node connects to. It then asks the plain-to-coded variable conventions whether the coded block's
 * interface has a matching coded member. Both public methods follow the same steps: locate the
 * call node, find the node's section and index among the call's connections, map them to an
 * interface member, and query the conventions. They differ in what they return when a step finds
 * nothing. HasCodedRepresantion then returns true, and TryGetCodedDataMembers returns false with a
 * null member.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using OperandType = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities
{
    /// <inheritdoc cref="IContactInformations"/>
    [System.Obsolete("This class has to be deleted, the plain and coded tree has to support this functionality")]
    internal class ContactInformations : IContactInformations
    {
        /// <summary>
        /// Maps a plain interface member to its coded counterpart. It is used by both public
        /// methods.
        /// </summary>
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactInformations"/> class.
        /// </summary>
        /// <param name="plainCodedVariableConventions">
        /// The plain coded variable conventions.
        /// </param>
        public ContactInformations(IPlainCodedVariableConventions plainCodedVariableConventions)
        {
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
        }

        /// <inheritdoc />
        public bool HasCodedRepresantion(IFNode fNode)
        {
            if (fNode == null)
            {
                throw new System.ArgumentNullException("fNode");
            }

            // Nodes that are not contacts need no lookup and count as having a coded
            // representation.
            if (!fNode.IsContact)
            {
                return true;
            }

            IFNode callNode;
            if (!TryGetCallNode(fNode, out callNode))
            {
                // A contact that is not attached to a library call also counts as represented.
                return true;
            }

            ICompileInterfaceMember plainDataMemberOfNode = GetDataMemberForNode(fNode, callNode);
            if (plainDataMemberOfNode == null)
            {
                // No member is found for a contact on the call's enable input, so it counts as
                // represented too.
                return true;
            }

            return HasCodedDataMember(plainDataMemberOfNode);
        }

        /// <inheritdoc />
        public bool TryGetCodedDataMembers(IFNode fNode, out ICompileInterfaceMember foundCodedMember)
        {
            foundCodedMember = null;
            if (fNode == null)
            {
                throw new System.ArgumentNullException("fNode");
            }

            // Besides contacts, this method also accepts nodes that appear among the inputs of
            // their own routable output.
            if (!fNode.IsContact && !FNodeIsAnInput(fNode))
            {
                return false;
            }

            IFNode callNode;
            if (!TryGetCallNode(fNode, out callNode))
            {
                return false;
            }

            ICompileInterfaceMember plainDataMemberOfNode = GetDataMemberForNode(fNode, callNode);
            if (plainDataMemberOfNode == null)
            {
                return false;
            }

            // The member's block must be an IFBlock with a plain-block extension. Its coded block
            // gives the interface that is searched.
            IFCodedBlock codedBlock = ((IFBlock)plainDataMemberOfNode.Block).GetFBlockExtension<IFPlainBlock>().CodedBlock;

            return m_PlainCodedVariableConventions.TryGetCodedDataMember(codedBlock.FBlock.CompileInterface.Children, plainDataMemberOfNode, out foundCodedMember);
        }

        private bool FNodeIsAnInput(IFNode possibleInputNode)
        {
            // Without a routable output the node cannot be an input of it.
            if (!possibleInputNode.Connections.HasRoutableOutput)
            {
                return false;
            }

            return possibleInputNode
                .Connections
                .RoutableOutput
                .Connections
                .Inputs
                .Any(fNode => fNode.Equals(possibleInputNode));
        }

        private bool TryGetCallNode(IFNode fNode, out IFNode libraryCallNode)
        {
            libraryCallNode = null;

            IFNode nodeConnectedToCallsOutput;

            // Input contacts and input nodes look forward to the routable output. Every other node
            // looks back to its single input, and Single() throws unless there is exactly one.
            if (fNode.Connections.HasRoutableOutput && (fNode.IsInputContact || FNodeIsAnInput(fNode)))
            {
                nodeConnectedToCallsOutput = fNode.Connections.RoutableOutput;
            }
            else
            {
                nodeConnectedToCallsOutput = fNode.Connections.Inputs.Single();
            }

            // Only a library call qualifies. Any other neighbour leaves the out parameter null.
            if (nodeConnectedToCallsOutput.IsLibraryCall)
            {
                libraryCallNode = nodeConnectedToCallsOutput;
                return true;
            }

            return false;
        }

        private ICompileInterfaceMember GetDataMemberForNode(IFNode fNode, IFNode libraryCallNode)
        {
            InterfaceSection interfaceSection;
            int index;

            // The index is the node's position among the call's connections, which can differ from
            // its position in the interface section. The cases below adjust for this.
            GetSectionAndIndex(fNode, libraryCallNode.Connections, out interfaceSection, out index);

            var callInterface = libraryCallNode.Connections.CompileInterface;

            switch (interfaceSection)
            {
                case InterfaceSection.Input:
                    // An enable input takes connection index 0 but has no member in the Input
                    // section. For example, connection index 2 maps to interface input 1, and
                    // index 0 is the enable input itself, for which null is returned.
                    if (libraryCallNode.Connections.HasEnableInput)
                    {
                        index--;
                        if (index == -1)
                        {
                            return null;
                        }
                    }

                    return callInterface.GetSection(Section.Input).Children.ElementAt(index);
                case InterfaceSection.InOut:
                    return callInterface.GetSection(Section.InOut).Children.ElementAt(index);
                case InterfaceSection.Output:
                    // Outputs are indexed over the filtered output values followed by the Output
                    // section, matching the index from GetSectionAndIndex.
                    return GetOutputs(callInterface).ElementAt(index);
                default:
                    throw new System.NotSupportedException();
            }
        }

        private IEnumerable<ICompileInterfaceMember> GetOutputs(ICompileInterface blockInterface)
        {
            IEnumerable<ICompileInterfaceMember> outputs = Enumerable.Empty<ICompileInterfaceMember>();

            // Output-value members of type Neither are skipped, so they take no index.
            if (blockInterface.HasSection(Section.OutputValue))
            {
                outputs = outputs.Concat(blockInterface.GetSection(Section.OutputValue)
                    .Children.Where(t => t.TypeData.OperandType != OperandType.Neither));
            }

            // The Output section is added without a HasSection check.
            outputs = outputs.Concat(blockInterface.GetSection(Section.Output).Children);

            return outputs;
        }

        private void GetSectionAndIndex(IFNode fNode, IFNodeConnections connectionstoFindIn, out InterfaceSection sectionType, out int indexInSection)
        {
            int foundIndex = connectionstoFindIn.Inputs.ToList().IndexOf(fNode);
            if (foundIndex > -1)
            {
                indexInSection = foundIndex;
                sectionType = InterfaceSection.Input;
                return;
            }

            foundIndex = connectionstoFindIn.InOuts.ToList().IndexOf(fNode);
            if (foundIndex > -1)
            {
                indexInSection = foundIndex;
                sectionType = InterfaceSection.InOut;
                return;
            }

            foundIndex = connectionstoFindIn.Outputs.ToList().IndexOf(fNode);
            if (foundIndex > -1)
            {
                // A routable output takes output index 0, so the other outputs move up by one. For
                // example, the second entry of Outputs becomes index 2.
                indexInSection = foundIndex + (connectionstoFindIn.HasRoutableOutput ? 1 : 0);
                sectionType = InterfaceSection.Output;
                return;
            }
            
            // A node that is only the routable output maps to output index 0.
            if (connectionstoFindIn.RoutableOutput.Equals(fNode))
            {
                indexInSection = 0;
                sectionType = InterfaceSection.Output;
                return;
            }

            // A node that is not found among the call's inputs, in-outs, outputs or routable
            // output throws.
            throw new System.InvalidOperationException("The node is not present at the call!");
        }

        private bool HasCodedDataMember(ICompileInterfaceMember plainDataMemberOfNode)
        {
            IFCodedBlock codedBlock = ((IFBlock)plainDataMemberOfNode.Block).GetFBlockExtension<IFPlainBlock>().CodedBlock;
            // Only whether a coded member exists matters here. The member itself is discarded.
            return m_PlainCodedVariableConventions.TryGetCodedDataMember(codedBlock.FBlock.CompileInterface.Children, plainDataMemberOfNode, out var _);
        }
    }
}
