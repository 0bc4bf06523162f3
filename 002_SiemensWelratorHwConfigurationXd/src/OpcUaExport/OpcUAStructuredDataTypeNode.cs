using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This is the descriptor for a structured data type of opcua.
    /// This type has special properties that are hardware configuration related:
    /// - Definitions: definitions are used for structured datatypes. This is the export of the defined fields inside
    /// the structured datatype. If it does obmit this definition, the connected asset manager plugin tries to access
    /// fields explictly that are not defined. This leads to unnecessary errorfeedback in the Logfiles
    ///
    /// - IsCompletelyDefined: This is an extension that is needed because we need to hide inheriteds AMC Items.
    /// Too achive this we use an Unknown datatype with our internal datatype. So the CAAS obmit this field
    ///
    /// - HasAlias: Decides whether the alias should be exported or not.
    /// </summary>
    internal class OpcUAStructuredDataTypeNode : OpcUADataTypeNode
    {
        /// <summary>
        /// The definitions that the instance has
        /// </summary>
        public OpcUADataTypeDefinitions Definitions { get; private set; }

        public OpcUAStructuredDataTypeNode(string name, string displayName, string nameSpace, uint numNodeId = 0, string description = "", bool isStandardNode = false, bool isAbstract = false) :
            base(name, displayName, nameSpace, numNodeId, description, isStandardNode, isAbstract)
        {
            // The definitions get the standard flag of their node. That flag has already been set
            // by the base constructor, so the order of these lines matters.
            Definitions = new OpcUADataTypeDefinitions(this, IsStandardNode);

            // The node is marked as not completely defined, which sets IsCompletelyDefined to
            // false on every structured data type.
            IsCompletelyDefined = false;
            // Only standard nodes outside namespace "3" are exported with an alias. Types in
            // namespace "3" are referred to by NodeId.
            HasAlias = IsStandardNode && nameSpace != "3";
        }

        /// <summary>
        /// This function enable the KnownNode to change
        /// the ExportState of its related Nodes, when the
        /// own ExportState is changed.
        ///
        /// The definitions are comprised fields that are linked to the
        /// datatype, they need to be exported as well whenever the datatype is
        /// exported.
        /// </summary>
        /// <param name="newExportState">New NodeState of Node</param>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            base.SetExportStateOfRelatedNodes(newExportState);

            Definitions.ExportState = newExportState;
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            // Base sub-elements are written first. Standard nodes stop after them because the
            // standard already carries their definitions.
            base.ExportSubElements(xmlWriter);

            // if this is a standardnamespace we got nothing to export
            if (IsStandardNode)
            {
                return;
            }

            // A concrete type with no fields writes an XML ERROR comment instead of definitions,
            // so the export still finishes.
            if (Definitions == null || Definitions.HasFields == false)
            {
                if (!IsAbstract)
                {
                    string messageType = "ERROR";
                    string message = "Definitions: \"" + NodeId + "\" (" + DisplayName + ") are needed to be collected and exported!";
                    xmlWriter.WriteComment(messageType + ": " + message);
                    return;
                }
            }

            // Abstract types without fields still come here. Definitions must not be null at this
            // point, because the null check only returns for non-abstract types.
            Definitions.Export(xmlWriter);
        }

        /// <summary>
        /// This function triggers the dependent node of the structured data type to be exported.
        /// The definition are comprised fields that are linked to the
        /// datatype, they need to be exported as well whenever the datatype is
        /// exported.
        /// </summary>
        /// <param name="xmlWriter"></param>
        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);

            // The fields of the definitions may point to further types, and these are exported
            // together with this type.
            Definitions.ExportRelatedNodes(xmlWriter);
        }
    }
}
