using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterBinarySchema
    {
        #region private members
        private List<OpcXmlExporterBinaryDTD> m_NodesToExport = new List<OpcXmlExporterBinaryDTD>();
        private List<IStructureItem> m_UnusedDataTypes = new List<IStructureItem>();
        #endregion

        public OpcXmlExporterBinarySchema()
        {
            CreateNodesForExport();
        }
        public void Export(XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            OpcUAVariableNode variableNode = OpcUAKnownNodes.GetKnownNode(OpcConstants.SiemensStandard.Nodes.OPC_DataTypeDictionary.ToString()) as OpcUAVariableNode;
            variableNode.Value.AddValue(DataTypeDictionaryEncoder.GetEncodedValue(OpcUAKnownNodes.DataTypeDictionary));
            variableNode.Value.ExportState = OpcConstants.ExportState.ToBeExported;
            variableNode.ExportState = OpcConstants.ExportState.ToBeExported;
            //first export of DataTypeDictionary, because other datatype will be collected during export
            variableNode.Export(xmlWriter);

            foreach (var node in m_NodesToExport)
            {
                node.Export(xmlWriter);
            }
        }

        #region private functions
        private void CreateNodesForExport()
        {
            //for each structure item: if corresponding datatype node doesnt exist, then not all referenced datatypes are known and the node can not be correct exportet
            //at this moment every used datatype should be known
            //if datatype node exist only the attribute Datatypedefinition has to be exportet
            foreach (var structureItem in OpcUAKnownNodes.DataTypeDictionary)
            {
                // An entry is dropped from the dictionary when its data type node is unknown, or
                // when a type description node for it already exists; only the remaining entries
                // are exported.
                var datatypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(structureItem.GetDataTypeNameForStructureType(false).WithDataTypePrefix()) as OpcUADataTypeNode;
                if (datatypeNode == null)
                {
                    m_UnusedDataTypes.Add(structureItem);
                }
                else if (OpcUAKnownNodes.GetKnownNodeIfExist(structureItem.GetDataTypeNameForStructureType(false).WithTypeDescriptionPrefix()) != null)
                {
                    m_UnusedDataTypes.Add(structureItem);
                }
                else
                {
                    var node = new OpcXmlExporterBinaryDTD(structureItem);
                    m_NodesToExport.Add(node);
                }
            }
            //remove unused datatypes
            foreach (var unusedDataType in m_UnusedDataTypes)
            {
                OpcUAKnownNodes.DataTypeDictionary.Remove(unusedDataType);
            }
        }

        #endregion
    }
}
