/*
 * Finds the OPC UA known node for an elementary type name and reports the node's base data type,
 * adding the node's own id and description when the node differs from its base. The constructor
 * initializes the known-node registry with "PLC_1" settings, and that must happen before any
 * lookup. GetMappingInfo resolves the node, follows its base-type reference, and builds an
 * OpcUaDataTypeMappingInfo from the two nodes. GetDescription supplies the text kept with a
 * derived type.
 */
using System.Linq;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.OpcUa;
using Siemens.Welrator.Lang.Common.Toolbox;

using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;
using OpcUa.Itf.Interfaces.Services;




namespace Siemens.Welrator.OPC.DataTypeMapping
{
    internal class OpcUaElementaryDataTypeMappingService : AbstractDlc, IOpcUaElementaryDataTypeMappingService
    {
        public OpcUaElementaryDataTypeMappingService()
        {
            OpcUAKnownNodes.Initialize(new OPCSettings("PLC_1"));
        }


        public IOpcUaDataTypeMappingInfo GetMappingInfo(string fenroViaypeName)
        {
            OpcUaDataTypeMappingInfo opcUaDataTypeMappingInfo = null;
            // The name is reduced by RealName and upper-cased invariantly before lookup; if no
            // data-type node is found, or the node is of another kind, the method returns null.
            OpcUADataTypeNode opcUADataTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(fenroViaypeName.RealName().ToUpperInvariant()) as OpcUADataTypeNode;
            if (opcUADataTypeNode != null)
            {
                OpcUADataTypeNode opcUADataTypeNode2 = OpcUAKnownNodes.GetKnownNode(opcUADataTypeNode.References.GetBaseOpcType()) as OpcUADataTypeNode;
                // A node that is its own base passes only its id as the built-in type; a derived
                // node also passes its own id and description as the mapping.
                if (opcUADataTypeNode.NodeId == opcUADataTypeNode2.NodeId)
                {
                    opcUaDataTypeMappingInfo = new OpcUaDataTypeMappingInfo(opcUADataTypeNode2.NumericNodeIdLocal, null, null);
                }
                else
                {
                    opcUaDataTypeMappingInfo = new OpcUaDataTypeMappingInfo(opcUADataTypeNode2.NumericNodeIdLocal, opcUADataTypeNode.NumericNodeIdLocal, GetDescription(opcUADataTypeNode.DescriptionProvider));
                }
            }

            return opcUaDataTypeMappingInfo;
        }

        private string GetDescription(IOpcUADescriptionProvider descriptionProvider)
        {
            // A null provider leaves this empty string; a non-empty default text takes precedence
            // over the localized list.
            string result = string.Empty;
            if (descriptionProvider != null)
            {
                if (!string.IsNullOrEmpty(descriptionProvider.DefaultLocalizedValue))
                {
                    result = descriptionProvider.DefaultLocalizedValue;
                }
                else
                {
                    // With no default text the first localized text is used; an empty collection
                    // gives null.
                    result = descriptionProvider.LocalizedTexts.FirstOrDefault()?.Value;
                }
            }

            return result;
        }
    }
}
