/*
 * Common base for exporters that write data type definitions rather than instances. It passes an
 * empty parent node id to the base. AddDefinitions fills a structured data type node's field list
 * from the children chosen by GetChildrenToBeExported, which subclasses can override.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.DataBlock.Classes;
using Siemens.Welrator.Lang.Interfaces.Structure;
using Siemens.Welrator.Lang.IPI.Types;
using Siemens.Welrator.Lang.OV.Enums;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.Visitor;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.OPC
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    internal abstract class AbstractOpcXmlExporterTypeBase : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// Creates an instance of AbstractOpcXmlExporterTypeBase
        /// </summary>
        /// <param name="si">Objektframe structure item</param>
        /// <param name="exportContext">Export context</param>
        public AbstractOpcXmlExporterTypeBase(IStructureItem si, ExportContext exportContext) : base(si, "", exportContext)
        {
        }
        protected virtual bool CanAddDefinitions()
        {
            // Returns false only when the item is both a string and an array; any other item may
            // add definitions.
            return !StructureItem.DataType.IsString || !StructureItem.DataType.IsArray;
        }
        protected void AddDefinitions(OpcUAStructuredDataTypeNode dataTypeNode)
        {
            if (!CanAddDefinitions())
            {
                return;
            }
            // A null result, for example for potential complex types in the data structured
            // exporter, leaves the definition list empty.
            var children = GetChildrenToBeExported();
            if (children == null) { return; }
            foreach (var child in children)
            {
                    // Skips a child only when it is both a potential complex type and an invalid
                    // complex type. Every other child becomes a field of the data type.
                    if (!OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(child, false) || !OpcUAKnownNodes.m_IdentityService.IsInvalidComplexType(child, false, true)) { dataTypeNode.Definitions.AddField(child); }
            }
        }
    }
}
