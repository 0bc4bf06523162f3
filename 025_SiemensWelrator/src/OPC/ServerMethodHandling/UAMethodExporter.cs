/*
 * Turns one collected server method into OPC UA nodes and writes them as XML. Export looks up the
 * known node at the browse path and creates a method node under it, linked to a method declaration
 * that is shared by all methods of a block. It then adds InputArguments and OutputArguments
 * property nodes to both the method and the declaration, and finally writes the method node. The
 * method and declaration nodes stay in fields through these steps, so CleanUp has to run between
 * methods. Every new node is registered with the known-node registry, and later steps use the
 * registry to skip duplicates and resolve data types.
 */
using System.Globalization;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;
using Siemens.Welrator.OPC.ServerMethodHandling;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    internal class UAMethodExporter : IUAMethodExporter
    {
        /// <summary>
        /// Method node of the export in progress; the argument steps attach property references to
        /// it.
        /// </summary>
        private OpcUAMethodNode opcMethodNode;

        /// <summary>
        /// Declaration node of the current method; it is reused for every method of the same block.
        /// </summary>
        private OpcUAMethodDeclarationNode opcMethodDeclarationNode;

        private NameObjectCollection m_CommandArgs;

        public void Export(XmlWriter xmlWriter, string browsePath, IUAMethodGetData methodData, NameObjectCollection commandArgs)
        {
            // Missing data or an empty path is an error, while a method with an invalid definition
            // is skipped without output.
            if (methodData == null || string.IsNullOrEmpty(browsePath))
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            if (!methodData.IsMethodDefinitionValid)
            {
                return;
            }

            string nodeIdLocal = OpcUAKnownNodes.GetKnownNode(browsePath).NodeIdLocal;
            string blockName = methodData.BlockName;
            m_CommandArgs = commandArgs;
            // Order matters: both node fields must be set before the input and output steps add
            // references to them.
            opcMethodNode = DefineUAMethod(nodeIdLocal, blockName);
            DefineMethodInput(nodeIdLocal, blockName, methodData);
            DefineMethodOutput(nodeIdLocal, blockName, methodData);
            opcMethodNode.Export(xmlWriter);
        }

        public void CleanUp()
        {
            opcMethodNode = null;
            opcMethodDeclarationNode = null;
        }

        private OpcUAMethodNode DefineUAMethod(string parentNodeId, string blockName)
        {
            opcMethodDeclarationNode = CreateMethodDeclarationNode(blockName);
            OpcUAMethodNode opcUAMethodNode = new OpcUAMethodNode(parentNodeId, opcMethodDeclarationNode, null);
            OpcUAKnownNodes.AddUserNode(opcUAMethodNode);
            return opcUAMethodNode;
        }

        private OpcUAMethodDeclarationNode CreateMethodDeclarationNode(string blockName)
        {
            // The name is the block name, ".", and the method constant, with the declaration
            // prefix; a node already registered under that name is reused, so each block gets one
            // declaration.
            string methodDeclarationName = (blockName + "." + OpcConstants.OpcMethods.Method).WithMethodDeclarationPrefix();
            OpcUAMethodDeclarationNode opcUAMethodDeclarationNode = OpcUAKnownNodes.GetKnownNodeIfExist(methodDeclarationName) as OpcUAMethodDeclarationNode;
            if (opcUAMethodDeclarationNode != null)
            {
                return opcUAMethodDeclarationNode;
            }

            // The declaration is placed under the block's object-type node, found by the
            // object-type-prefixed block name.
            AbstractOpcUANode knownNodeIfExist = OpcUAKnownNodes.GetKnownNodeIfExist(blockName.WithObjectTypePrefix());
            opcUAMethodDeclarationNode = new OpcUAMethodDeclarationNode(methodDeclarationName, knownNodeIfExist.NodeIdLocal, null);
            OpcUAKnownNodes.AddUserNode(opcUAMethodDeclarationNode);
            return opcUAMethodDeclarationNode;
        }

        private void DefineMethodInput(string parentNodeId, string blockName, IUAMethodGetData methodData)
        {
            // A method without an input structure gets no InputArguments property.
            IStructureItem methodInput = methodData.GetMethodInput(m_CommandArgs);
            if (methodInput == null)
            {
                return;
            }

            // The same argument is defined twice, once under the method instance and once under
            // the block's method declaration, each time referenced by its own parent.
            DefineVariableNodeForArgument(parentNodeId, ServerMethodVariableType.InParameter, methodInput, opcMethodNode);
            DefineVariableNodeForArgument(blockName.WithMethodDeclarationPrefix(), ServerMethodVariableType.InParameter, methodInput, opcMethodDeclarationNode);
        }

        private void DefineMethodOutput(string parentNodeId, string blockName, IUAMethodGetData methodData)
        {
            IStructureItem methodOutput = methodData.GetMethodOutput(m_CommandArgs);
            if (methodOutput == null)
            {
                return;
            }

            DefineVariableNodeForArgument(parentNodeId, ServerMethodVariableType.OutParameter, methodOutput, opcMethodNode);
            DefineVariableNodeForArgument(blockName.WithMethodDeclarationPrefix(), ServerMethodVariableType.OutParameter, methodOutput, opcMethodDeclarationNode);
        }

        private void DefineVariableNodeForArgument(string parentNodeId, ServerMethodVariableType argumentType, IStructureItem argumentVariable, AbstractOpcUAInstanceNode parentComponent)
        {
            // The access level is derived from the variable's access entry for the listed consumer
            // together with whether the variable is atomic.
            OpcUAVariableNode node = new UAVariableForMethodArgument().GetNode(parentNodeId, argumentType, argumentVariable.GetDescriptionProvider(), argumentVariable.Access[Consumer.External2020TICE_ETC9TRIAL].AsVariableReadOnlyAccessLevel(argumentVariable.IsVariableAtomic()));
            // Property ids depend only on the parent id and kind, so a second method of the same
            // block finds its declaration's property already registered and adds nothing to it.
            if (OpcUAKnownNodes.GetKnownNodeIfExist(node.NodeIdLocal) is OpcUAVariableNode)
            {
                return;
            }

            OpcUAKnownNodes.AddUserNode(node);
            // The node is registered first, then referenced by its parent through HasProperty, and
            // only then filled with its argument values.
            parentComponent.References.Add(new OpcUAReferenceNode(node.NodeIdLocal, OpcConstants.UAStandard.References.HasProperty.ToString(), isForward: true));
            AddValueNodeToVariableNode(node, argumentVariable);
        }

        private void AddValueNodeToVariableNode(OpcUAVariableNode variableNode, IStructureItem argumentVariable)
        {

            // Each child of the argument structure becomes one Argument entry in the property's
            // value, carrying its name, data type node id, value rank, array dimensions and
            // description.
            foreach (IStructureItem item in argumentVariable.Children )
            {
                IOpcUaDataTypeIdentityService opcDataTypeIdentityService = OpcUAKnownNodes.m_IdentityService;
                int  valueRank = item.GetValueRank();
                uint[] arrayDimensions = item.GetArrayDimensions();
                uint opcVersion;
                if ( opcDataTypeIdentityService.IsDynamicArray(argumentVariable, out opcVersion) )
                {
                    int elementValueRank = item.Children[1].GetValueRank();
                    uint[] arrayDimensions2 = item.Children[1].GetArrayDimensions();
                }

                OpcUaVariableValueArgumentElement element = new OpcUaVariableValueArgumentElement(item.Name, GetDataType(item), item.GetValueRank(), item.GetArrayDimensions(), item.GetDescription());
                variableNode.Value.AddValue(element);
            }
        }

        private string GetDataType(IStructureItem variable)
        {
            Automation.DomainServices.StructureProvider.TypeSystem.IDataType getDataType = variable.GetDataType();
            string dataTypeNodeIdLocal = variable.GetDataTypeNodeIdLocal();
            // Only potentially complex types go through conversion; other types keep the node id
            // from GetDataTypeNodeIdLocal.
            if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(variable, false))
            {
                dataTypeNodeIdLocal = CheckForTypeConversion(variable, dataTypeNodeIdLocal);
            }

            AbstractOpcUANode knownNodeIfExist = OpcUAKnownNodes.GetKnownNodeIfExist(dataTypeNodeIdLocal);
            // A data type without a registered node aborts the export with an exception.
            if (knownNodeIfExist == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            // The registered node's NodeId is returned, not the local id used for the lookup.
            return knownNodeIfExist.NodeId;
        }

        private string CheckForTypeConversion(IStructureItem si, string type)
        {
            // A type already set to one of these names is returned unchanged, so a classification
            // made higher in the tree is kept for all children below it.
            if (type == "LocalizedText" || type == "ByteString" || type == "Guid" || type == "DynamicArray")
            {
                return type;
            }

            IOpcUaDataTypeIdentityService opcDataTypeIdentityService = OpcUAKnownNodes.m_IdentityService;
            uint opcVersion;

            // Checks run in a fixed order, localized text, byte string, GUID, dynamic array; the
            // first match wins and anything else becomes BaseDataType.
            if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(si, out opcVersion, ignoreAttributeAndArrayCheck: true))
            {
                type = "LocalizedText";
            }
            else if (OpcUAKnownNodes.m_IdentityService.IsByteString(si, out opcVersion))
            {
                type = "ByteString";
            }
            else if (OpcUAKnownNodes.m_IdentityService.IsGuid(si, out opcVersion))
            {
                type = "Guid";
            }
            else
            {
                // A dynamic array takes the upper-cased real type name of its second child, e.g.
                // "Int" becomes "INT", and returns without visiting its children.
                if (OpcUAKnownNodes.m_IdentityService.IsDynamicArray(si, out opcVersion))
                {
                    Automation.DomainServices.StructureProvider.TypeSystem.IDataType getDataType2 = si.Children[1].GetDataType();
                    type = getDataType2.CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
                    return type;
                }

                type = "BaseDataType";
            }


            // Children are visited with the running result: once it is LocalizedText, ByteString
            // or Guid it stays, otherwise each child may replace it, so for a plain structure the
            // children decide in order.
            foreach (IStructureItem child in si.Children)
            {
                type = CheckForTypeConversion(child, type);
            }

            return type;
        }
    }
}
