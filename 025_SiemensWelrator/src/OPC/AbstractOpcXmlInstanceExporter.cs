/*
 * Base for instance exporters whose nodes may sit under a section object such as Inputs or Static.
 * The constructor swaps the given parent id for a section object's id whenever the item has a
 * non-empty section and a parent, creating that folder node on first use. At export time each
 * instance adds its inverse reference to that parent and passes its export state to it, so the
 * section object is only written when one of its members is.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.OV.Enums;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using System;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class AbstractOpcXmlInstanceExporter : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// The base receives the section object's id when there is one; otherwise it receives the
        /// given parent id.
        /// </summary>
        public AbstractOpcXmlInstanceExporter(IStructureItem item, string parentNodeIdLocal, ExportContext context) : base(item, GetSectionNodeIdLocal(item, parentNodeIdLocal, context) ?? parentNodeIdLocal, context)
        {
        }

        private static string GetSectionNodeIdLocal(IStructureItem item, string parentNodeIdLocal, ExportContext context)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var section = item.GetSection();
            var parentName = item.Parent;
            // No section object for a null or empty section or for a top-level item. For example,
            // a member with section "" keeps its real parent, and Export later adds HasBaseObject
            // to it.
            if (section == null || section == string.Empty || parentName == null)
            {
                return null;
            }

            // The key is the parent's full quoted name plus "." plus the section, so a parent P
            // with section "Inputs" gives P + ".Inputs". Every member of the same section in the
            // same parent shares one section object.
            var sectionObjectNodeIdLocal = parentName.GetFullQuotedNameWithParents() + "." + section;
            // FB type exports add the object prefix, so their section objects get keys distinct
            // from those of instance exports.
            if (context == ExportContext.TypeExportArrayFB || context == ExportContext.TypeExportFB)
            {
                sectionObjectNodeIdLocal = sectionObjectNodeIdLocal.WithObjectPrefix();
            }
            var sectionNode = OpcUAKnownNodes.GetKnownNodeIfExist(sectionObjectNodeIdLocal);
            if (sectionNode == null)
            {
                sectionNode = CreateSectionNode(sectionNode, sectionObjectNodeIdLocal, section, parentNodeIdLocal);
            }

            return sectionNode?.NodeIdLocal;
        }

        public override void Export(XmlWriter xmlWriter, ExportContext context)
        {
            // The reference type follows the section name. An unknown name yields a null reference
            // type, while the empty section yields HasBaseObject.
            var sectionInfoString = StructureItem.GetSection();
            if (sectionInfoString != null)
            {
                var sectionNode = OpcUAKnownNodes.GetKnownNode(ParentNodeIdLocal);
                OpcUaNode.References.Add(new OpcUAReferenceNode(sectionNode.NodeIdLocal, GetSectionReferenceString(sectionInfoString), false));
                // The section object inherits this node's export state, so it is exported only
                // when one of its members is.
                sectionNode.ExportState = OpcUaNode.ExportState;
            }
            base.Export(xmlWriter, context);
        }

        private static AbstractOpcUANode CreateSectionNode(AbstractOpcUANode sectionNode, string sectionObjectNodeIdLocal, string sectionInfoString, string parentNodeIdLocal)
        {
            // The section object's browse name is the section name itself. It is typed as a folder
            // and linked back to its parent with the reference type that matches the section.
            sectionNode = new OpcUAObjectNode(OpcUANodeIdFactory.CreateStringNodeId(sectionObjectNodeIdLocal, sectionInfoString, OpcConstants.OpcNamespaces.NamespaceIndex.Siemens), parentNodeIdLocal);
            sectionNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.FolderType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            // GetKnownNode requires the parent to be registered already; this holds because parent
            // exporters register their nodes in their constructors.
            var parentNode = OpcUAKnownNodes.GetKnownNode(parentNodeIdLocal);
            sectionNode.References.Add(new OpcUAReferenceNode(parentNode.NodeIdLocal, GetSectionReferenceString(sectionInfoString), false));
            OpcUAKnownNodes.AddUserNode(sectionNode);
            return sectionNode;
        }

        private static string GetSectionReferenceString(string sectionInfo)
        {
            string result = null;
            switch (sectionInfo)
            {
                case "Static":
                    result = OpcConstants.SiemensStandard.References.HasLocalVar.ToString();
                    break;
                case "Inputs":
                    result = OpcConstants.SiemensStandard.References.HasInputVar.ToString();
                    break;
                case "Outputs":
                    result = OpcConstants.SiemensStandard.References.HasOutputVar.ToString();
                    break;
                case "InOuts":
                    result = OpcConstants.SiemensStandard.References.HasInOutVar.ToString();
                    break;
                case "":
                    result = OpcConstants.SiemensStandard.References.HasBaseObject.ToString();
                    break;
            }
            return result;
        }
    }
}
