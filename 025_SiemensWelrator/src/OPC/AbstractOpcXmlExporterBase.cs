/*
 * Base for exporters that write a structure item and its descendants as OPC UA nodes to XML. The
 * constructor fixes one access level for the item: a read-only level derived from its OPC UA
 * client accessibility for type exports, and the item's own variable level otherwise. The
 * Create*VariableNode helpers combine that level with the item's name and description to build
 * variable nodes. Export does nothing until OpcUaNode has been set. Once it is set, Export walks
 * the exportable children, writes this node guarded by its ExportState, and hands each child that
 * is not skipped to an exporter from OpcXmlExporterFactory, which recurses in the same way.
 */
using System;
using System.Xml;
using OpcUa.Itf.Constants;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.OPC
{
    internal abstract class AbstractOpcXmlExporterBase : IOpcXmlExporter
    {
        private readonly IStructureItem m_StructureItemToBeExported;
        /// <summary>
        /// Set once in the constructor and shared by every Create*VariableNode helper, so all nodes
        /// from one exporter carry the same access level.
        /// </summary>
        private OpcConstants.VariableAccessLevel m_AccessLevel;
        /// <summary>
        /// Namespace index used for every node id this class creates.
        /// </summary>
        private readonly OpcConstants.OpcNamespaces.NamespaceIndex m_NameSpaceIndex = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;

        protected AbstractOpcXmlExporterBase(IStructureItem si, string parentNodeIdLocal, ExportContext exportContext)
        {
            if (si == null)
            {
                throw new ArgumentNullException(nameof(si));
            }

            m_StructureItemToBeExported = si;
            ParentNodeIdLocal = parentNodeIdLocal;
            ExportContext = exportContext;

            // For a type export the OpcUaClient accessibility is turned into a read-only level,
            // and the atomic flag is passed along with it.
            if (ExportContextHelper.IsTypeExport(ExportContext))
            {
                m_AccessLevel = m_StructureItemToBeExported.Access[Consumer.OpcUaClient].AsVariableReadOnlyAccessLevel(m_StructureItemToBeExported.IsVariableAtomic());
            }
            else
            {
                m_AccessLevel = m_StructureItemToBeExported.GetVariableAccessLevel();
            }
        }

        protected string ParentNodeIdLocal
        {
            get;
        }

        protected ExportContext ExportContext
        {
            get;
        }

        protected AbstractOpcUANode OpcUaNode
        {
            get;
            set;
        }

        protected IStructureItem StructureItem
        {
            get { return m_StructureItemToBeExported; }
        }

        /// <summary>
        /// Returns null rather than an empty list when the item has no children, is a string or an
        /// array, or is a potential complex type. Each of those cases is exported as a single node.
        /// </summary>
        protected virtual System.Collections.Generic.IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            var childrenToBeExported = default(System.Collections.Generic.IReadOnlyList<IStructureItem>);

            if (m_StructureItemToBeExported.Children != null && m_StructureItemToBeExported.Children.Count > 0 &&
                m_StructureItemToBeExported.DataType.IsString == false &&
                m_StructureItemToBeExported.DataType.IsArray == false)
            {
                // A potential complex type is written as one node, so its members are not handed
                // to child exporters.
                if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(StructureItem, false))
                {
                    return childrenToBeExported;
                }
                else
                {
                    childrenToBeExported = m_StructureItemToBeExported.Children;
                }
            }

            return childrenToBeExported;
        }

        public virtual bool CheckConsistency(OPCMessageListSender messageList)
        {
            return true;
        }

        /// <summary>
        /// Throws on a null writer. A missing OpcUaNode means nothing is written at all, not even
        /// children.
        /// </summary>
        public virtual void Export(XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            if (OpcUaNode == null)
            {
                return;
            }

            TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
        }

        /// <summary>
        /// Children are exported with the constructor's ExportContext.
        /// </summary>
        protected virtual void TraverseAndCreateOpcXmlExporterForChildren(XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // When the item's children condition fails, nothing is written, including this item's
            // own node.
            if (!StructureItem.CheckChildrenCondition())
            {
                return;
            }

            var childrenToBeExported = GetChildrenToBeExported();

            // Leaf case: this node is written alone and no child exporters are created.
            if (childrenToBeExported == null || childrenToBeExported.Count == 0)
            {
                OpcUaNode.Export(xmlWriter);
                return;
            }

            foreach (var childStructureItem in childrenToBeExported)
            {
                // Skipped children get no exporter and do not trigger the writing of this node.
                if (ItemNeedsToBeSkipped(childStructureItem))
                {
                    continue;
                }

                var opcUaXmlExporter = OpcXmlExporterFactory.CreateOpcXmlExporter(childStructureItem, ExportContext);
                if (opcUaXmlExporter != null)
                {
                    // This node is written before the first child's output, and only while its
                    // state is None or ToBeExported. Any other state leaves it unwritten here,
                    // while the child is still exported.
                    if (OpcUaNode.ExportState == OpcConstants.ExportState.None || OpcUaNode.ExportState == OpcConstants.ExportState.ToBeExported)
                    {
                        OpcUaNode.ExportState = OpcConstants.ExportState.ToBeExported;
                        OpcUaNode.Export(xmlWriter);
                    }
                    opcUaXmlExporter.Export(xmlWriter, ExportContext);
                }
            }
        }

        /// <summary>
        /// Builds a scalar node, with value rank -1 and no array dimensions. The id is formed from
        /// the given name and the item's own name. A start value is attached only when
        /// isStructuredType is false, since structured nodes get their content from child nodes.
        /// </summary>
        protected OpcUAVariableNode CreateVariableNode(string name, string dataType, string parentNodeIdLocal, bool isStructuredType)
        {
            string name1 = m_StructureItemToBeExported.GetName();
            var description = m_StructureItemToBeExported.GetDescriptionProvider();
            var variableNode = new OpcUAVariableNode(OpcUANodeIdFactory.CreateStringNodeId(name, name1, m_NameSpaceIndex), dataType, parentNodeIdLocal, m_AccessLevel, description, -1, null, false);
            if (isStructuredType == false)
            {
                string strValue = m_StructureItemToBeExported.GetStartValue();
                variableNode.Value.AddValue(strValue);
            }

            return variableNode;
        }

        /// <summary>
        /// Same as CreateVariableNode but with the value rank and dimensions taken from the item
        /// itself, and without a start value.
        /// </summary>
        protected OpcUAVariableNode CreateArrayVariableNode(string name, string dataType, string parentNodeIdLocal)
        {
            string name1 = m_StructureItemToBeExported.GetName();
            var description = m_StructureItemToBeExported.GetDescriptionProvider();
            var valueRank = m_StructureItemToBeExported.GetValueRank();
            var arrayDimensions = m_StructureItemToBeExported.GetArrayDimensions();

            return new OpcUAVariableNode(OpcUANodeIdFactory.CreateStringNodeId(name, name1, m_NameSpaceIndex), dataType, parentNodeIdLocal, m_AccessLevel, description, valueRank, arrayDimensions, false);
        }

        /// <summary>
        /// Takes the value rank and dimensions from the item's second child, not from the item
        /// itself, so the item needs at least two children.
        /// </summary>
        protected OpcUAVariableNode CreateDynamicArrayVariableNode(string name, string dataType, string parentNodeIdLocal)
        {
            string name1 = m_StructureItemToBeExported.GetName();
            var description = m_StructureItemToBeExported.GetDescriptionProvider();
            var valueRank = m_StructureItemToBeExported.Children[1].GetValueRank();
            var arrayDimensions = m_StructureItemToBeExported.Children[1].GetArrayDimensions();

            return new OpcUAVariableNode(OpcUANodeIdFactory.CreateStringNodeId(name, name1, m_NameSpaceIndex), dataType, parentNodeIdLocal, m_AccessLevel, description, valueRank, arrayDimensions, false);
        }

        /// <summary>
        /// Determines that whether this item is to be skipped from the export scope or not.
        /// </summary>
        private bool ItemNeedsToBeSkipped(IStructureItem si)
        {
            // Receives the out values of the identity checks; the offsets themselves are not used.
            uint offset = 0;
            var identityService = OpcUAKnownNodes.m_IdentityService;
            // We consider dynamic arrays as atomic. So we will check for them and we will skip their children.
            if (si.DataType.IsArray &&
                si.Children.Count != 0 &&
                identityService.IsDynamicArray(si.Children[0], out offset))
            {
                return true;
            }

            // Complex types: invalid ones are skipped, while dynamic arrays, GUIDs, byte strings
            // and localized texts are kept. Every other complex type is skipped.
            if (identityService.IsPotentialComplexType(si, false))
            {
                if (identityService.IsInvalidComplexType(si, false, true))
                {
                    return true;
                }
                else if (identityService.IsDynamicArray(si, out offset) ||
                    identityService.IsGuid(si, out offset) ||
                    identityService.IsByteString(si, out offset) ||
                    identityService.IsLocalizedText(si, out offset, false))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // A non-complex item is kept if it has no children or if any child is kept,
                // checked recursively. It is skipped only when it has children and all of them are
                // skipped. For example, a struct whose two members are both invalid complex types
                // is skipped.
                bool hasChildren = false;
                foreach (IStructureItem child in si.Children)
                {
                    hasChildren = true;
                    if (ItemNeedsToBeSkipped(child) == false)
                    {
                        return false;
                    }
                }

                if (hasChildren)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
