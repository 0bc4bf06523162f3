/*
 * Builds the InputArguments or OutputArguments property node of a method, typed as the standard
 * Argument data type. The node id is the parent id, the method constant and the property name
 * joined by dots, so the same parent and kind always give the same id, and callers rely on that to
 * detect duplicates. The node is marked as a mandatory property with the property type definition,
 * linked back to the method node by an inverse HasProperty reference, and flagged, together with
 * its value, for export.
 */
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;
using Siemens.Welrator.OPC.ServerMethodHandling;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    internal class UAVariableForMethodArgument
    {
        /// <summary>
        /// Value rank 1 makes the Argument value a one-dimensional array.
        /// </summary>
        private const int m_DefaultValueRank = 1;

        public OpcUAVariableNode GetNode(string parentNodeOfMethod, ServerMethodVariableType type, IOpcUADescriptionProvider descriptionProvider, OpcConstants.VariableAccessLevel acessLevel)
        {
            // An empty parent id aborts the export, as does any role other than in or out
            // parameter, such as Pre or Post.
            if (string.IsNullOrEmpty(parentNodeOfMethod))
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            string argumentsPropertyName;
            if (type == ServerMethodVariableType.InParameter)
            {
                argumentsPropertyName = OpcConstants.OpcMethods.InputArguments;
            }
            else
            {
                if (type != ServerMethodVariableType.OutParameter)
                {
                    throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                }

                argumentsPropertyName = OpcConstants.OpcMethods.OutputArguments;
            }

            // With parent P and method constant M, the method node is "P.M" and the InputArguments
            // property id is "P.M.InputArguments".
            string methodNodeName = parentNodeOfMethod + "." + OpcConstants.OpcMethods.Method;
            string dataTypeNodeId = OpcConstants.UAStandard.Types.Argument.ToString();
            OpcUANodeIdAttributeString nodeId = OpcUANodeIdFactory.CreateStringNodeId(methodNodeName + "." + argumentsPropertyName, argumentsPropertyName);
            OpcUAVariableNode opcUAVariableNode = new OpcUAVariableNode(nodeId, dataTypeNodeId, methodNodeName, acessLevel, descriptionProvider, m_DefaultValueRank, null, false);
            opcUAVariableNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType, OpcConstants.UAStandard.References.HasTypeDefinition));
            opcUAVariableNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.Mandatory, OpcConstants.UAStandard.References.HasModellingRule));
            opcUAVariableNode.References.Add(new OpcUAReferenceNode(methodNodeName, OpcConstants.UAStandard.References.HasProperty.ToString(), isForward: false));
            opcUAVariableNode.ExportState = OpcConstants.ExportState.ToBeExported;
            opcUAVariableNode.Value.ExportState = OpcConstants.ExportState.ToBeExported;
            return opcUAVariableNode;
        }
    }
}
