using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using System.Collections;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents the controller of the resulting opc xml file.
    /// </summary>
    internal class OpcXmlExporterPLC : IOpcXmlExporter
    {
        private const string g_OPCUAXMLServiceID = "AcfOpcUaFeedback";
        private const string g_OPCUAXMLInconsistentItem = "CC_OPC_UA_EXPORT_INCONSISTENTOBJECT";
        private const string g_PropertyAdapterForBlocks = "PlcLanguages.BlockLogic.Block.IsConsistent";
        private const string g_PropertyAdapterForUDTs = "PlcLanguages.BlockLogic.PLCDatatype.IsConsistent";

        private OpcStructureItemHandler m_ItemHandler;
        private AbstractOpcUANode m_OpcUaNode_PLC;
        private string m_XmlFileName;

        public OpcXmlExporterPLC(/*UAFolder-Node to determine the PLC*/ICoreObject plcCoreObject, OPCSettings settings)
        {
            if (plcCoreObject == null)
            {
                throw new System.ArgumentNullException("plcCoreObject");
            }
            if (settings == null)
            {
                throw new System.ArgumentNullException("settings");
            }
            m_XmlFileName = settings.FileName;
            // The known-node registry is static and reset for each export; constructing a second
            // exporter would discard the first one's nodes.
            OpcUAKnownNodes.Initialize(settings);
            m_OpcUaNode_PLC = OpcUAKnownNodes.GetKnownNode(OpcUAKnownNodes.PlcName);
            CollectObjectsToExport(plcCoreObject as IBrowsable);
        }

        /// <summary>
        /// Check the consistency of the objects intended for the export to the resulting opc xml file. This code doesn't actually perform the export, so that information are still
        /// awailable for the next call of the export method.
        /// </summary>
        /// <param name="messageList">The message list to be populated with feedback.</param>
        /// <returns></returns>
        public bool CheckConsistency(OPCMessageListSender messageList)
        {
            // Check all lists the same way, but use as less as possible code
            bool consistent = true;

            // Non-short-circuit & is used so that every list is checked and every inconsistent
            // item is logged. Block_SFB is not checked here.
            consistent = consistent
                & CheckStructureItems(messageList, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_DB))
                & CheckStructureItems(messageList, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_UDT))
                & CheckStructureItems(messageList, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_FB))
                & CheckStructureItems(messageList, m_ItemHandler.GetListOf(OpcStructureItemTypes.CommonTypes))
                & CheckStructureItems(messageList, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_SDT));

            return consistent;
        }

        public void Export(XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }
            // The PLC exporter writes the whole document and accepts only the NULL context.
            if (context != ExportContext.NULL)
            {
                throw new System.InvalidOperationException("Wrong export context: " + context.ToString());
            }

            const string lc_xmlDataOnly = ".tmp_data";

            // The data part is written first because the header's aliases are known only once all
            // nodes have been created.
            string tempXmlFileName = m_XmlFileName + lc_xmlDataOnly; // tempXmlFileName is Unicode

            try
            {
                // In a first step export only the modelling & data part into a temporary xml file
                ExportDataOnly(tempXmlFileName);

                // In a second step fill write the header of the final xml file into the stream
                OnExportBegin(xmlWriter);

                // In a final step put the previously written modelling & data part into the stream
                CopyContentToFinalAndDeleteTempFile(tempXmlFileName, xmlWriter);

                // In a last step fill write the footer of the final xml file into the stream
                OnExportEnd(xmlWriter);
            }
            finally
            {
                // The temp file is deleted even if the export fails; File.Delete does not throw if
                // the file is already gone.
                File.Delete(tempXmlFileName);
            }
        }

        /// <summary>
        /// Collects all plc objects intended for export.
        /// </summary>
        /// <param name="browsableRoot">Root object the collection starts from.</param>
        private void CollectObjectsToExport(IBrowsable browsableRoot)
        {
            // Check input parameters
            if (browsableRoot == null)
            {
                throw new System.ArgumentNullException("browsableRoot");
            }

            // Instantiate data container
            m_ItemHandler = new OpcStructureItemHandler();

            // Collect every object intended for export
            // Method returns a list of all Handles in the folder and all subfolders

            // List of the folder classes the collection is processed for

            var FolderClasseIncludeList = new List<string>
            {
                "Siemens.Automation.DomainModel.FolderData.TechnologicalParamFolder",
                "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder",
                "Siemens.Automation.DomainModel.FolderData.ControllerDataTypeFolder",
                "Siemens.Automation.DomainModel.FolderData.ControllerTagsFolder"
            };

            // Create and invoke provider -> Provide objects to handler
            new OpcStructureItemProvider(browsableRoot, m_ItemHandler, FolderClasseIncludeList).Collect();
        }

        /// <summary>
        /// Instantiates and invokes the exporter for each data item intended for export. The result is written to a temporary xml file.
        /// </summary>
        /// <param name="tempXmlFileName">The name of the temp xml-file to write to.</param>
        private void ExportDataOnly(string tempXmlFileName)
        {
            string l_TmpFile = tempXmlFileName;

            XmlWriterSettings l_XmlWriterSettings = new XmlWriterSettings();
            l_XmlWriterSettings.Encoding = Encoding.UTF8;                            // ANSI Encoding does not play in UNICODE Environment on `normal` machines (i.e. non-unicode)
            l_XmlWriterSettings.Indent = true;
            l_XmlWriterSettings.IndentChars = "    ";
            l_XmlWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

            // Export order matters: common types, then DBs, then type blocks, so that a parent
            // node exists before the nodes that refer to it.
            using (XmlWriter l_xmlWriter = XmlWriter.Create(l_TmpFile, l_XmlWriterSettings))
            {
                // It is important to export common types first, especially for structures in order of dependencies.
                // Therefore, the common types are exported first.

                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.CommonTypes), ExportContext.Data);

                // Export the data blocks

                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_DB), ExportContext.Data);

                /*******************************************************************************************************
                 * Because of the way the elements in the address space are resolved, it is important to already have   *
                 * a parent node with the same nodeId as the one we are creating, so the object-types                   *
                 * (i.e. UDTs, FBs, SFBs and SDTs) are exported as well.                                                *
                 *******************************************************************************************************/

                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_UDT), ExportContext.TypeExportUDT);
                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_FB), ExportContext.TypeExportFB);
                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_SFB), ExportContext.TypeExportFB);
                TraverseAndExportOpcAccessibleData(l_xmlWriter, m_ItemHandler.GetListOf(OpcStructureItemTypes.Block_SDT), ExportContext.TypeExportSDT);

                // Make sure to export the plc object
                // (The plc has only the ParentNode variable which can be only set to NULL; 
                // no other object will use the plc as a parent - just to create the OPC DA name correctly. But OPC UA Browse path can be built by HW StructureProvider)
                // and if not exported here, it will not be exported anywhere else

                if (m_OpcUaNode_PLC.ExportState == OpcConstants.ExportState.NotYetExported)
                {
                    m_OpcUaNode_PLC.ExportState = OpcConstants.ExportState.ToBeExported;
                    m_OpcUaNode_PLC.Export(l_xmlWriter);
                }

                // however, if an OpcServerCp does exist, it needs to be exported also
                AbstractOpcUANode opcServerCpNode = OpcUAKnownNodes.GetKnownNode(OpcUAKnownNodes.OpcUaCpName);
                // The OPC server CP node may be missing, so null is checked here.
                if (opcServerCpNode != null && opcServerCpNode.ExportState == OpcConstants.ExportState.NotYetExported)
                {
                    opcServerCpNode.ExportState = OpcConstants.ExportState.ToBeExported;
                    opcServerCpNode.Export(l_xmlWriter);
                }
            }
        }

        private void TraverseAndExportOpcAccessibleData(XmlWriter xmlWriter, List<IStructureItem> objectsToExport, ExportContext context)
        {
            foreach (IStructureItem item in objectsToExport)
            {
                IOpcXmlExporter opcXmlExporter = OpcXmlExporterFactory.CreateOpcXmlExporter(item, context);
                if (opcXmlExporter != null)
                {
                    opcXmlExporter.Export(xmlWriter, context);
                }
            }
        }

        private void CopyContentToFinalAndDeleteTempFile(string tempXmlFileName, XmlWriter finalXmlWriter)
        {
            // The temp file was written in UTF-8, so it is read the same way.
            using (StreamReader l_tempStreamReader = new StreamReader(tempXmlFileName, Encoding.UTF8))
            if (l_tempStreamReader != null)
            {
                int l_blockSize = 4096;
                char[] l_xmlBuffer = new char[l_blockSize];
                // Flush so the header is fully written before the raw block is appended.
                finalXmlWriter.Flush();
                finalXmlWriter.WriteString("\n");
                int l_charsRead;
                while ((l_charsRead = l_tempStreamReader.ReadBlock(l_xmlBuffer, 0, l_blockSize)) > 0)
                {
                    // WriteRaw inserts the data part unescaped; it is already well-formed XML.
                    finalXmlWriter.WriteRaw(l_xmlBuffer, 0, l_charsRead);
                }
                finalXmlWriter.WriteString("\n");
                finalXmlWriter.Flush();
                l_tempStreamReader.Close();
            }
        }

        void OnExportEnd(XmlWriter xmlWriter)
        {
            // discharge plc objects which are not exported yet
            OpcUAKnownNodes.FinalCheckOfExportStates(xmlWriter);

            // Write UANodeSet
            xmlWriter.WriteEndElement(); // close UANodeSet
        }

        void OnExportBegin(XmlWriter xmlWriter)
        {
            // Write UANodeSet
            xmlWriter.WriteStartElement("UANodeSet", "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd"); // UANodeSet tag
            xmlWriter.WriteAttributeString("xmlns", "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd");
            xmlWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            xmlWriter.WriteAttributeString("xmlns", "uax", null, "http://opcfoundation.org/UA/2008/02/Types.xsd");

            OpcConstants.OpcNamespaces.Export(xmlWriter);

            // Aliases
            OpcUAKnownNodes.FinalWriteUsedAliases(xmlWriter); // aliases need to be written before any node

            // Extensions
            WriteExtensions(xmlWriter);
        }

        void WriteExtensions(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Extensions");
            xmlWriter.WriteStartElement("Extension");
            xmlWriter.WriteStartElement("Generator");
            xmlWriter.WriteAttributeString("Product", "IxsaLor");
            xmlWriter.WriteAttributeString("Edition", "STEP 7 Professional");
            xmlWriter.WriteAttributeString("Version", "14.0");
            xmlWriter.WriteEndElement(); // Generator
            xmlWriter.WriteEndElement(); // Extension
            xmlWriter.WriteEndElement(); // Extensions
        }

        private bool CheckStructureItems(OPCMessageListSender messageList, IList<IStructureItem> items)
        {
            bool consistent = true;

            foreach (IStructureItem item in items)
            {
                // Collect consistency status
                // Call function that evaluates the consistency for one item
                if (!CheckStructureItem(item))
                {
                    // If item is inconsistent, create message

                    messageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLInconsistentItem, new string[] { item.Name });

                    // Collect consistency feedback
                    consistent = false;
                }
            }

            return consistent;
        }

        private bool CheckStructureItem(IStructureItem item)
        {
            // The item must expose an IBrowsable with a property container; otherwise
            // ArgumentException is thrown and the consistency check stops.
            var browsable = ((IServiceProvider)item).GetService(typeof(IBrowsable)) as IBrowsable; // Browsable to retrieve property container which holds consistency information and detailed information about inconsistency
            IPropertyContainer container = null;
            if (browsable != null)
            {
                container = ((IServiceProvider)browsable).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
            }
            if (container == null)
            {
                throw new ArgumentException("The item is either no browsable or has no property container.", "item");
            }

            // Request consistency state of item => "IsConsistent" represents the consistency status of the complete item! (bTransInconsistent & bCheckInconsistent (incl. bTypGrpInconsistent))
            var property = container[g_PropertyAdapterForBlocks];
            if (property == null)
            {
                property = container[g_PropertyAdapterForUDTs];
            }

            // Check result; if property is not in the container, assume that all properties are consistent. All other alternatives have to provide this property!
            if (property == null || (bool)property.PropertyValue)
            {
                return true;    // Item is consistent or consistency status not available -> no inconsistency could be checked...
            }
            else
            {
                return false;   // Item is inconsistent
            }
        }

    }
}
