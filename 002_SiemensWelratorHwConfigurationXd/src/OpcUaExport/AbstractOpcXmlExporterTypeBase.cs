using System;
using System.Collections.Generic;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This class is the base class of Xml exporter for structured and non-elementary data types but for definition in OPC structured data type.
    /// </summary>
    internal abstract class AbstractOpcXmlExporterTypeBase : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// Constructor of AbstractOpcXmlExporterTypeBase.
        /// </summary>
        /// <param name="si">IStructureItem which will be exported as a OPC UA Structured Data Type node.</param>
        public AbstractOpcXmlExporterTypeBase(IStructureItem si, ExportContext exportContext) : base(si, "", exportContext)
        {
        }

        /// <summary>
        /// Can be overridden by the subclass to add the specific logic to decide if definitions of a given StructureItem can be added.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanAddDefinitions()
        {
            return !StructureItem.DataType.IsString && !StructureItem.DataType.IsArray;
        }

        /// <summary>
        /// Add the definition field of the IStructureItem which will be OPC UA Structured Data Type node into the data type node's definition.
        /// </summary>
        /// <param name="dataTypeNode">OPC UA Structured Data Type node.</param>
        protected void AddDefinitions(OpcUAStructuredDataTypeNode dataTypeNode)
        {
            if (!CanAddDefinitions())
            {
                return;
            }

            // A null result means there are no eligible children, and the definitions are left
            // unchanged.
            IReadOnlyList<IStructureItem> definitions = GetChildrenToBeExported();

            if (definitions == null)
            {
                return;
            }

            foreach (IStructureItem definition in definitions)
            {
                // The fields are added in the order of the children.
                dataTypeNode.Definitions.AddFields(definition);
            }
        }
    }
}
