/*
 * Builds an OPC UA node for one structure item and writes it, together with its descendants, to an
 * XmlWriter. Each subclass builds its node in its constructor and stores it in OpcUaNode. Export
 * then links the node to a section folder under the parent when the item belongs to a section.
 * After that it calls TraverseAndCreateOpcXmlExporterForChildren, which writes the node and asks
 * OpcXmlExporterFactory for one exporter per child, giving a recursive walk. Section folders are
 * kept in the shared OpcUAKnownNodes registry under their local id, so all items of one section
 * reuse the same folder node.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This class is the base class of the Opc Xml exporters.
    /// Every Opc Xml exporter creates an AbstractOpcUANode. This node will be exported to a opc node later via Export-method.
    /// This class is base class of exporters for elementary types and exporter for non-elementary types.
    /// </summary>
    internal abstract class AbstractOpcXmlExporterBase : IOpcXmlExporter
    {
        /// <summary>
        /// The item this exporter turns into a node; it is never null, because the constructor
        /// rejects null.
        /// </summary>
        private IStructureItem m_StructureItemToBeExported;
        /// <summary>
        /// The item's section name, read once at construction; null means the item is not placed in
        /// a section folder.
        /// </summary>
        private string m_SectionInfoString;
        /// <summary>
        /// Namespace index of the S7 namespace, written as a decimal string for the node
        /// constructors.
        /// </summary>
        private string m_NameSpace = ((int)OpcConstants.OpcNamespaceIndex.S7).ToString();

        /// <summary>
        /// Constructor of AbstractOpcXmlExporterBase class.
        /// </summary>
        /// <param name="si">IStructureItem that wanted to be exported.</param>
        /// <param name="parentBrowseName">Parent browse name of the structure item.</param>
        /// <param name="exportContext"/>
        protected AbstractOpcXmlExporterBase(IStructureItem si, string parentBrowseName, ExportContext exportContext)
        {
            // Checked before use, because the next steps call si.GetSection().
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            this.m_StructureItemToBeExported = si;
            this.ParentName = parentBrowseName;
            // Cached here so that Export and CreateSectionNode both use the same section value.
            this.m_SectionInfoString = si.GetSection();
            this.ExportContext = exportContext;
        }

        /// <summary>
        /// Gets the parent name.
        /// </summary>
        protected string ParentName { get; private set; }

        /// <summary>
        /// Gets the export context.
        /// </summary>
        protected ExportContext ExportContext { get; private set; }

        /// <summary>
        /// Gets or sets OPC UA node.
        /// </summary>
        protected AbstractOpcUANode OpcUaNode { get; set; }

        /// <summary>
        /// Gets structure item of the Xml exporter.
        /// </summary>
        protected IStructureItem StructureItem
        {
            get
            {
                return this.m_StructureItemToBeExported;
            }
        }

        /// <summary>
        /// Method to retrieve children to the export.
        /// </summary>
        /// <returns>List of the IStructureItem that should be exported.</returns>
        protected virtual IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            // Returns null rather than an empty list when nothing should be descended into. String
            // and array items are excluded, so their children are never traversed by this version.
            IReadOnlyList<IStructureItem> children = null;

            if (this.m_StructureItemToBeExported.Children != null && this.m_StructureItemToBeExported.Children.Count > 0 &&
                !m_StructureItemToBeExported.DataType.IsString && !m_StructureItemToBeExported.DataType.IsArray)
            {
                children = this.m_StructureItemToBeExported.Children;
            }

            return children;
        }

        /// <summary>
        /// Method to check consistency.
        /// </summary>
        /// <param name="messageList">OPC Messages.</param>
        /// <returns>True if the consistsnency check succeds.</returns>
        public virtual bool CheckConsistency(OPCMessageListSender messageList)
        {
            // This default always passes; subclasses can override it to add checks.
            return true;
        }

        /// <summary>
        /// Method to export structure item and its children to OPC XML node.
        /// </summary>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">Export context to distinguish the XML to written.</param>
        public virtual void Export(System.Xml.XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // Without a node nothing is written, and the early return also skips the traversal of
            // the children.
            if (OpcUaNode == null)
            {
                return;
            }

            // A section folder is used only when the item has a section and a non-empty parent
            // name. For example, parent "DB1" with section "Input" gives the folder id
            // "DB1.Input".
            if (m_SectionInfoString != null && !string.IsNullOrEmpty(this.ParentName))
            {
                string sectionNodeId = this.ParentName + "." + m_SectionInfoString;
                // Reusing a registered folder lets every sibling in the same section share one
                // folder node.
                AbstractOpcUANode sectionNode = OpcUAKnownNodes.GetKnownNodeIfExist(sectionNodeId);

                if (sectionNode == null)
                {
                    // The null passed in is ignored, because CreateSectionNode always builds a
                    // fresh node.
                    sectionNode = this.CreateSectionNode(sectionNode, sectionNodeId);
                }

                // The reference type comes from the section name; a section outside the four known
                // names gives a null reference string.
                OpcUaNode.References.Add(new OpcUAReferenceNode(sectionNode.NodeIdLocal, this.GetSectionReferenceString(m_SectionInfoString), false));
                // The folder takes the item's export state, so it is written or skipped together
                // with the item.
                sectionNode.ExportState = OpcUaNode.ExportState;
            }

            TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
        }

        /// <summary>
        /// Creates a folder-typed object node that references the parent node (looked up by
        /// ParentName) with the section reference type. It then registers the folder so later
        /// lookups by id find it.
        /// </summary>
        protected AbstractOpcUANode CreateSectionNode(AbstractOpcUANode sectionNode, string sectionObjectNodeIdLocal)
        {
            sectionNode = new OpcUAObjectNode(sectionObjectNodeIdLocal, this.m_SectionInfoString, m_NameSpace, 0, this.ParentName, "", false);
            sectionNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.FolderType, OpcConstants.UAStandard.References.HasTypeDefinition, true));

            var parentNode = OpcUAKnownNodes.GetKnownNode(this.ParentName);
            sectionNode.References.Add(new OpcUAReferenceNode(parentNode.NodeIdLocal, this.GetSectionReferenceString(m_SectionInfoString), false));
            OpcUAKnownNodes.AddUserNode(sectionNode);
            return sectionNode;
        }

        /// <summary>
        /// Maps a section name to its Siemens reference type. Any other value, for example "Temp",
        /// falls through and returns null.
        /// </summary>
        private string GetSectionReferenceString(string sectionInfo)
        {
            string sectionReferenceString = null;
            switch (sectionInfo)
            {
                case "Static":
                    sectionReferenceString = OpcConstants.SiemensStandard.References.HasLocalVar.ToString();
                    break;
                case "Input":
                    sectionReferenceString = OpcConstants.SiemensStandard.References.HasInputVar.ToString();
                    break;
                case "Output":
                    sectionReferenceString = OpcConstants.SiemensStandard.References.HasOutputVar.ToString();
                    break;
                case "InOut":
                    sectionReferenceString = OpcConstants.SiemensStandard.References.HasInOutVar.ToString();
                    break;
            }

            return sectionReferenceString;
        }

        /// <summary>
        /// Does nothing when the item's children condition fails. A leaf writes only its own node.
        /// For a parent, the parent's node is exported before each child exporter the factory
        /// returns, as long as the parent's state is still Unknown or ToBeExported, and the child
        /// is exported right after it. If the factory returns no exporter for any child, the parent
        /// node itself is never written.
        /// </summary>
        protected virtual void TraverseAndCreateOpcXmlExporterForChildren(System.Xml.XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (!this.StructureItem.CheckChildrenCondition())
            {
                return;
            }

            var childrenToBeExported = GetChildrenToBeExported();

            if (childrenToBeExported == null || childrenToBeExported.Count == 0)
            {
                if (OpcUaNode != null)
                {
                    OpcUaNode.Export(xmlWriter);
                }

                return;
            }

            foreach (IStructureItem child in childrenToBeExported)
            {
                IOpcXmlExporter childExporter = OpcXmlExporterFactory.CreateOpcXmlExporter(child, ExportContext);

                if (childExporter != null)
                {
                    if (this.OpcUaNode != null)
                    {
                        // Compares the raw ushort values of the two states. On a match the state
                        // is promoted to ToBeExported.
                        if ((ushort)OpcUaNode.ExportState == (ushort)(OpcConstants.ExportState.Unknown) ||
                            OpcUaNode.ExportState == OpcConstants.ExportState.ToBeExported)
                        {
                            OpcUaNode.ExportState = OpcConstants.ExportState.ToBeExported;
                            OpcUaNode.Export(xmlWriter);
                        }
                    }
                    
                    childExporter.Export(xmlWriter, ExportContext);
                }
            }
        }

        /// <summary>
        /// Fills browse name, description and access level from the item and uses value rank -1
        /// with no dimensions, which makes the node scalar. Only non-structured types get the
        /// item's start value as their node value.
        /// </summary>
        protected OpcUAVariableNode CreateVariableNode(string name, string dataType, string parentNodeIdLocal, bool isStructuredType)
        {
            string browseName = this.m_StructureItemToBeExported.GetName();
            string description = this.m_StructureItemToBeExported.GetDescription();
            OpcConstants.VariableAccessLevel accessLevel = this.m_StructureItemToBeExported.GetVariableAccessLevel();
            OpcUAVariableNode variableElementaryNode = new OpcUAVariableNode(name, browseName, m_NameSpace, "", 0, dataType, parentNodeIdLocal, description, accessLevel, -1, null, false);

            if (!isStructuredType)
            {
                string startValue = this.m_StructureItemToBeExported.GetStartValue();
                variableElementaryNode.Value.AddValue(startValue);
            }

            return variableElementaryNode;
        }

        /// <summary>
        /// Same as CreateVariableNode, but the value rank and dimensions come from the item and no
        /// start value is set.
        /// </summary>
        protected OpcUAVariableNode CreateArrayVariableNode(string name, string dataType, string parentNodeIdLocal)
        {
            string browseName = this.m_StructureItemToBeExported.GetName();
            string description = this.m_StructureItemToBeExported.GetDescription();
            OpcConstants.VariableAccessLevel accessLevel = this.m_StructureItemToBeExported.GetVariableAccessLevel();

            int valueRank = this.m_StructureItemToBeExported.GetValueRank();
            uint[] arrayDimensions = this.m_StructureItemToBeExported.GetArrayDimensions();

            return new OpcUAVariableNode(name, browseName, m_NameSpace, "", 0, dataType, parentNodeIdLocal, description, accessLevel, valueRank, arrayDimensions, false);
        }
    }
}
