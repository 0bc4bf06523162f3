/*
 * Picks the mapper that turns a tree-builder node into coded instructions, and the mapper that
 * fills in an instruction's parameters, testing node properties in a fixed order so that the first
 * matching case wins. RegisterServices registers the services with the base container, and private
 * properties resolve them when they are read. ContactInformation calls CreateContactInformations
 * on the resolved block factory again on every access. Nodes judged to have no direct coded
 * representation go to the empty mapper before any other case is tested.
 */
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories
{
    internal class NodeInstructionsFactory : AbstractFactory, INodeInstructionsFactory
    {
        public NodeInstructionsFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
            
        }

        /// <summary>
        /// The library service is registered with an existing object, and the other two by
        /// implementing type.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<Interface.FailsafeLibrary.IFailsafeLibraryService>(Interface.Dlcs.FailsafeLibraryService);
            Register<IFMakeBlFactory, FMakeBlFactory>();
            Register<Interface.Trees.Coded.Factory.IInterfaceValueFactory, InterfaceValueFactory>();
        }

        private IFMakeBlFactory FMakeBlFactory
        {
            get { return Resolve<IFMakeBlFactory>(); }
        }

        /// <summary>
        /// Order matters: a user or library call that has no direct representation still gets the
        /// empty mapper. The struct/UDT mapper is the only one built without the library service
        /// and contact information, and the gate mapper is the fallback.
        /// </summary>
        public INodeInstructionsMapper CreateNodeInstructionsMapper(Interface.TreeBuilder.Nodes.IFNode fNode, Interface.Trees.Coded.IInstructionBlock fCodedSystemBlock)
        {
            if (NodeHasNoDirectRepresentation(fNode))
                return new NodeInstructions.EmptyNodeInstructionsMapper(fNode, FMakeBlFactory, fCodedSystemBlock, FailsafeLibraryService, ContactInformation);

            if (fNode.IsUserCall)
                return new NodeInstructions.UserCallNodeInstructionsMapper(fNode, FMakeBlFactory, fCodedSystemBlock, FailsafeLibraryService, ContactInformation);

            if (fNode.IsLibraryCall)
                return new NodeInstructions.LibraryCallNodeInstructionsMapper(fNode, FMakeBlFactory, fCodedSystemBlock, FailsafeLibraryService, ContactInformation);

            if (IsUdtOrStruct(fNode))
                return new NodeInstructions.StructUdtNodeInstructionsMapper(fNode, FMakeBlFactory, fCodedSystemBlock);
            
            return new NodeInstructions.GateNodeInstructionsMapper(fNode, FMakeBlFactory, fCodedSystemBlock, FailsafeLibraryService, ContactInformation);
        }

        private bool IsUdtOrStruct(Interface.TreeBuilder.Nodes.IFNode fNode)
        {
            // Both sides must be UDT, or both STRUCT. A mixed pair such as UDT to STRUCT falls
            // through to the gate mapper.
            if (fNode.SrcType == TypeClass.UDT && fNode.DestType == TypeClass.UDT ||
                fNode.SrcType == TypeClass.STRUCT && fNode.DestType == TypeClass.STRUCT) return true; return false;
        }

        private Interface.FailsafeLibrary.IFailsafeLibraryService FailsafeLibraryService
        {
            get { return Resolve<Interface.FailsafeLibrary.IFailsafeLibraryService>(); }
        }

        public INodeInstructionParameterMapper CreateNodeInstructionsValueMapper(Interface.TreeBuilder.Nodes.IFNode fNode, Interface.Trees.Coded.IMacroInstruction fInstruction, ValueHandling.IValueBuilder valueBuilder)
        {
            // The simple case is tested before calls, so a call node whose instruction is ADK or
            // INLINE still gets the simple mapper.
            if (IsSimpleInstruction(fNode, fInstruction))
                return new NodeInstructions.SimpleNodeInstructionParameterMapper(fNode, fInstruction, valueBuilder, ContactInformation);
           
            if (fNode.IsCall)
            {
                // The cast assumes that a call node's instruction implements IGenericInstruction;
                // any other type throws InvalidCastException.
                if (((Interface.Trees.Coded.IGenericInstruction)fInstruction).CalledBlock.IsCpuCommunicationBlock)
                    return new NodeInstructions.SendRcvInstructionMapper(fNode, fInstruction, valueBuilder, ContactInformation);
                return new NodeInstructions.CallInstructionParameterMapper(fNode, fInstruction, valueBuilder, ContactInformation);
            }

            // Only the LE, LT and EQ comparisons get the jump mapper; other comparisons, such as
            // GE, go to the gate parameter mapper.
            if (fNode.GateType == GateType.CMP_LE || fNode.GateType == GateType.CMP_LT || fNode.GateType == GateType.CMP_EQ)
            {
                return new NodeInstructions.JumpInstructionMapper(fNode, fInstruction, valueBuilder, ContactInformation, s_GateTypesUnconnectedRoutableOutputAllowed, "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B", Resolve<Interface.Trees.Coded.Factory.IInterfaceValueFactory>());
            }
            return new NodeInstructions.GateNodeInstructionParameterMapper(fNode, fInstruction, valueBuilder, ContactInformation, s_GateTypesUnconnectedRoutableOutputAllowed);
        }

        private bool IsSimpleInstruction(Interface.TreeBuilder.Nodes.IFNode fNode, Interface.Trees.Coded.IMacroInstruction fInstruction)
        {
            // An INTERF instruction is simple only when its node is not itself an INTERF gate.
            return fInstruction.GateType == GateType.ADK || fInstruction.GateType == GateType.INLINE ||
                   (fInstruction.GateType == GateType.INTERF && fNode.GateType != GateType.INTERF);
        }


        private IContactInformations ContactInformation
        {
            get { return FMakeBlFactory.InstructionsMakeFactory.CreateContactInformations(); }
        }

        private bool NodeHasNoDirectRepresentation(Interface.TreeBuilder.Nodes.IFNode fNode)
        {
            return ContactHasNoRepresentation(fNode) || fNode.GateType == GateType.INVALID;
        }

        private bool ContactHasNoRepresentation(Interface.TreeBuilder.Nodes.IFNode fNode)
        {
            // An identifier in the inrepair state makes the node empty, whatever else is true of
            // it.
            if (fNode.HasIdent && fNode.Ident.IdentState == Lang.IdentManager.DOLExternal.Ident.IdentStates.inrepair)
                return true;

            if (fNode.IsContact)
            {

                // Single() throws unless the contact has exactly one input. Only a library call
                // whose called block extension is a CPU communication block or instance block can
                // keep the contact represented; any other input makes it empty.
                if (!fNode.IsInputContact)
                {
                    var fBlock = fNode.Connections.Inputs.Single();
                    if(fBlock.IsLibraryCall)
                    {
                        var block = ((Interface.TreeBuilder.Nodes.IFLibraryCallNode)fBlock).CalledLibBlock;
                        var hasNoRepresentation = !(block.FBlockExtension is Interface.FOM.FBlockExtensions.IFCpuComBlock || block.FBlockExtension is Interface.FOM.Compatibility.IFCpuComInstanceBlock);
                        if (hasNoRepresentation)
                            return true;
                    }
                    else
                        return true;
                }

                if (!fNode.HasIdent)
                {
                    // A contact without an identifier that feeds a call has no representation.
                    if (fNode.Connections.HasRoutableOutput && fNode.Connections.RoutableOutput.IsCall)
                        return true;
                    // Otherwise, an output contact without an identifier is always empty, and an
                    // input contact is empty only when its routable output has an enable input.
                    return !fNode.IsInputContact || fNode.Connections.RoutableOutput.Connections.HasEnableInput;
                }


                // Non-failsafe identifiers, or connection-kind ones, that are not variable-kind
                // are decided by whether a coded representation exists for the node.
                if ((!fNode.Ident.IsFailSafe ||fNode.Ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.CONNECTION)) && 
                    !fNode.Ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.VARIABLE)
                    )
                    return !ContactInformation.HasCodedRepresantion(fNode);

                // Failsafe non-connection identifiers, and any variable-kind identifier, leave the
                // contact without a representation.
                return true;
            }

            // Nodes that are not contacts are never made empty by this check; only the INVALID
            // gate test can still do that.
            return false;
        }

        /// <summary>
        /// A read-only set holding the coil set and reset gate types, shared by every instance and
        /// passed to both the jump mapper and the gate parameter mapper.
        /// </summary>
        private static readonly System.Collections.Generic.ICollection<GateType> s_GateTypesUnconnectedRoutableOutputAllowed
            = new System.Collections.Generic.List<GateType>
            {
                GateType.COIL_SET, GateType.COIL_RES
            }.AsReadOnly();
    }
}
