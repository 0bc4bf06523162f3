/*
 * Exports a PLC's program data as an OPC UA NodeSet XML document. The constructor sets up the
 * shared static OpcUAKnownNodes state from the settings and collects structure items under five
 * folder kinds into an item provider. CheckConsistency then reports blocks whose consistency
 * property is false. Export first writes all node data into a temporary UTF-8 file, then opens the
 * UANodeSet root with its namespaces, aliases and generator extension, splices the temporary
 * content in as raw text and closes the root. The temporary file is deleted on success and on any
 * exception, and the known-node state is reset in both cases.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.BrowsableFeatures;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.OPC.ServerMethodHandling;
using System;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.Services;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterPLC : IOpcXmlExporter
    {
        /// <summary>
        /// Filled once by CollectObjectsToExport in the constructor; both CheckConsistency and
        /// ExportDataOnly read their per-kind item lists from it.
        /// </summary>
        private OpcStructureItemProvider m_ItemProvider;
        private readonly AbstractOpcUANode m_OpcUaNode_PLC;
        private readonly string m_XmlFileName;
        private readonly string m_ProjectVersion;
        private const string g_OPCUAXMLServiceID = "AcfOpcUaFeedback";
        private const string g_OPCUAXMLInconsistentItem = "CC_OPC_UA_EXPORT_INCONSISTENTOBJECT";
        /// <summary>
        /// Consistency property looked up first on an item; the UDT key below is tried only when
        /// this one yields no adapter.
        /// </summary>
        private const string g_PropertyAdapterForBlocks = "PlcLanguages.BlockLogic.Block.IsConsistent";
        private const string g_PropertyAdapterForUDTs = "PlcLanguages.BlockLogic.PLCDatatype.IsConsistent";
        /// <summary>
        /// Used twice: in the xmlns:si declaration on the root and as the namespace of the
        /// si:Generator element, so the prefix resolves to this URI.
        /// </summary>
        private const string g_ExtensionNamespace = "http://vendor.example/OPCUA/2017/NodeSetExtensions";
        private NameObjectCollection m_CommandArgs;

        /// <summary>
        /// plcCoreObject and settings must be non-null; commandArgs is stored without a check.
        /// </summary>
        public OpcXmlExporterPLC(ICoreObject plcCoreObject, OPCSettings settings, NameObjectCollection commandArgs)
        {
            if (plcCoreObject == null)
            {
                throw new ArgumentNullException(nameof(plcCoreObject));
            }

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            m_XmlFileName = settings.FileName;
            m_ProjectVersion = settings.ProjectVersion;
            m_CommandArgs = commandArgs;

            // Runs before GetKnownNode because that lookup reads the static known-node table set
            // up here; Export resets the table again when it finishes.
            OpcUAKnownNodes.Initialize(settings);

            m_OpcUaNode_PLC = OpcUAKnownNodes.GetKnownNode(OpcConstants.SiemensStandard.Nodes.PLC.ToString());
            CollectObjectsToExport(plcCoreObject as IBrowsable);
        }

        public bool CheckConsistency(OPCMessageListSender messageList)
        {
            var result = true;

            // The compound & operator does not short-circuit, so every list is checked and logged
            // even after an earlier one fails; for example, false & true stays false but the
            // second call still runs.
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_DB));
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_UDT));
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_FB));
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_FBT));
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.CommonTypes));
            result &= CheckStructureItems(messageList, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_SDT));

            return result;
        }

        public void Export(XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // Only the inline context is accepted, and it is rejected before any file is created.
            if (context != ExportContext.Inline)
            {
                throw new InvalidOperationException("Wrong export context: " + context);
            }

            // The temporary file sits next to the target, e.g. "plc.xml" becomes
            // "plc.xml.tmp_data".
            var tempXmlFileName = m_XmlFileName + ".tmp_data";

            try
            {
                // The data pass runs before the root element is opened, so header content such as
                // the aliases written by FinalWriteUsedAliases in OnExportBegin is produced after
                // the nodes have been exported.
                ExportDataOnly(tempXmlFileName);
                OnExportBegin(xmlWriter);
                CopyContentToFinalAndDeleteTempFile(tempXmlFileName, xmlWriter);
                OnExportEnd(xmlWriter);
            }
            catch (UnauthorizedAccessException)
            {
                // Each handler removes the temporary file and rethrows the same exception with its
                // stack trace intact; File.Delete does nothing when the file is absent, for
                // instance if the failure happened before it was created.
                File.Delete(tempXmlFileName);
                throw;
            }
            catch (IOException)
            {
                File.Delete(tempXmlFileName);
                throw;
            }
            catch (RecoverableException)
            {
                File.Delete(tempXmlFileName);
                throw;
            }
            catch (ArgumentException)
            {
                File.Delete(tempXmlFileName);
                throw;
            }
            catch (InvalidOperationException)
            {
                File.Delete(tempXmlFileName);
                throw;
            }
            catch (Exception)
            {
                File.Delete(tempXmlFileName);
                throw;
            }
            finally
            {
                // Runs after the handlers on both success and failure, so the static known-node
                // state never carries over to the next export.
                OpcUAKnownNodes.Reset();
            }
        }

        private void CollectObjectsToExport(IBrowsable browsableRoot)
        {
            if (browsableRoot == null)
            {
                throw new ArgumentNullException(nameof(browsableRoot));
            }

            m_ItemProvider = new OpcStructureItemProvider();

            // Collection starts only from folders of these five type names.
            var startKeys = new List<string>
            {
                "Siemens.Automation.DomainModel.FolderData.TechnologicalParamFolder",
                "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder",
                "Siemens.Automation.DomainModel.FolderData.ControllerDataTypeFolder",
                "Siemens.Automation.DomainModel.FolderData.ControllerTagsFolder",
                "Siemens.Automation.DomainModel.FolderData.ProgramUnitsFolder"
            };

            // The collector fills m_ItemProvider, which is the same instance created just above.
            var collector = new OpcStructureItemCollector(browsableRoot, m_ItemProvider, startKeys);
            collector.Collect();
        }

        private void ExportDataOnly(string tempXmlFileName)
        {
            var tmpFilename = tempXmlFileName;
            var tmpWriterSettings = new XmlWriterSettings();
            tmpWriterSettings.Encoding = Encoding.UTF8;
            tmpWriterSettings.Indent = true;
            tmpWriterSettings.IndentChars = @"    ";
            // Auto conformance lets the temporary file hold a sequence of sibling elements with no
            // single root, which is what is needed because its content later becomes the body of
            // UANodeSet.
            tmpWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

            using (var tmpWriter = XmlWriter.Create(tmpFilename, tmpWriterSettings))
            {
                // CommonTypes and DBs are exported as data; UDTs, FBs, FBTs, SFBs and SDTs as
                // types. FBT and SFB items reuse the FB type context.
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.CommonTypes), ExportContext.Data);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_DB), ExportContext.Data);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_UDT), ExportContext.TypeExportUDT);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_FB), ExportContext.TypeExportFB);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_FBT), ExportContext.TypeExportFB);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_SFB), ExportContext.TypeExportFB);
                TraverseAndExportOpcAccessibleData(tmpWriter, m_ItemProvider.GetListOf(OpcStructureItemTypes.Block_SDT), ExportContext.TypeExportSDT);

                // These run after every item list, so they see what the item exporters recorded in
                // OpcUAKnownNodes.
                ExportDataTypeDictionary(tmpWriter);
                ExportServerMethods(tmpWriter);
                ExportDataTypesOfNestedArrayElements(tmpWriter);
                // The PLC node is written last, and only while its state is still ToBeChecked; it
                // is switched to ToBeExported before its own Export call.
                if (m_OpcUaNode_PLC.ExportState == OpcConstants.ExportState.ToBeChecked)
                {
                    m_OpcUaNode_PLC.ExportState = OpcConstants.ExportState.ToBeExported;
                    m_OpcUaNode_PLC.Export(tmpWriter);
                }
            }
        }

        /*
           Structs which are used by an UAMethod and which are part of an array(in output arguments) have not been exported until now.
           These nested structs are taken from the global list OpcUAKnownNodes.DatatypeNodesForNestedStructsInArray
           and are exported now because it is not easy to export it in its usage-section.
        */
        private void ExportDataTypesOfNestedArrayElements(XmlWriter xmlWriter)
        {
            // When array members are exported elsewhere, the nested structs are skipped here and
            // the list is left untouched.
            if (OpcUAKnownNodes.ShouldExportArrayMembers)
            {
                return;
            }

            foreach (var opcUaNodeToExport in OpcUAKnownNodes.DatatypeNodesForNestedStructsInArray)
            {
                opcUaNodeToExport.Export(xmlWriter, ExportContext.Data);
            }

            // Cleared after the loop so the same nodes are not written a second time.
            OpcUAKnownNodes.DatatypeNodesForNestedStructsInArray.Clear();
        }

        private void ExportServerMethods(XmlWriter xmlWriter)
        {
           OpcXmlExporterFactory.ExportServerMethod(xmlWriter);
        }

        private static void ExportDataTypeDictionary(XmlWriter xmlWriter)
        {
            // The dictionary is written only for compatible project versions; otherwise it is
            // neither exported nor cleared here.
            if (!OpcUAKnownNodes.IsProjectVersionCompactibleForDTD)
            {
                return;
            }

            try
            {
                var xmlExporterDataTypeDictionaryEncoding = OpcXmlExporterFactory.ExportDataTypeDictionaryEncoding();
                // The finally block clears the shared dictionary even when this export throws.
                xmlExporterDataTypeDictionaryEncoding.Export(xmlWriter);
            }
            finally
            {
                // we don't need the dictionary anymore
                OpcUAKnownNodes.DataTypeDictionary.Clear();
            }

        }

        private static void TraverseAndExportOpcAccessibleData(XmlWriter xmlWriter, List<IStructureItem> objectsToExport, ExportContext context)
        {
            foreach (var structureItem in objectsToExport)
            {
                // The identity service is loaded lazily from the first item's root and kept in
                // static state for every later item and list. If loading yields null, the next
                // item tries again.
                if (OpcUAKnownNodes.m_IdentityService == null)
                    GetIdentityService(structureItem);

                var tmpBuilder = OpcXmlExporterFactory.CreateOpcXmlExporter(structureItem, context);
                // The factory may return no exporter for an item; such items are skipped.
                tmpBuilder?.Export(xmlWriter, context);
            }
        }

        private static void CopyContentToFinalAndDeleteTempFile(string tempXmlFileName, XmlWriter finalXmlWriter)
        {
            using (var readerTmpXmlData = new StreamReader(tempXmlFileName, Encoding.UTF8))
            {
                char[] buffer = new char[4096];
                // Flushing first pushes the header already written through this writer to the
                // output before the raw block is appended.
                finalXmlWriter.Flush();
                finalXmlWriter.WriteString("\n");
                int readChars;
                // The file is copied in 4096-character blocks; a 10,000-character file is read as
                // 4096, 4096 and 1808 characters, then 0 ends the loop.
                while ((readChars = readerTmpXmlData.ReadBlock(buffer, 0, 4096)) > 0)
                {
                    // WriteRaw performs no escaping, so the markup from the temporary file passes
                    // through unchanged.
                    finalXmlWriter.WriteRaw(buffer, 0, readChars);
                }
                finalXmlWriter.WriteString("\n");
                finalXmlWriter.Flush();
                readerTmpXmlData.Close();
            }
            // Deleted only after the reader has been disposed. If the copy throws, the handlers in
            // Export delete the file instead.
            File.Delete(tempXmlFileName);
        }

        private static void OnExportEnd(XmlWriter xmlWriter)
        {
            // if states are Exported or ToBeExported then writing when closing tag of file
            OpcUAKnownNodes.FinalCheckOfExportStates();
            // Closes the UANodeSet element opened in OnExportBegin.
            xmlWriter.WriteEndElement();
        }

        private void OnExportBegin(XmlWriter xmlWriter)
        {
            // https://reference.opcfoundation.org/Core/Part6/v105/docs/F.2
            // https://reference.opcfoundation.org/Core/Part6/v104/figures/F-2.png
            xmlWriter.WriteStartElement("UANodeSet", @"http://opcfoundation.org/UA/2011/03/UANodeSet.xsd");
            // The fixed timestamp makes repeated exports byte-identical; otherwise the current UTC
            // time is written at second precision with invariant culture and a trailing Z.
            if (OpcUAKnownNodes.UseDefaultTime)
            {
                xmlWriter.WriteAttributeString("LastModified", "1970-01-01T00:00:00Z");
            }
            else
            {
                xmlWriter.WriteAttributeString("LastModified", @DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));
            }

            // Declares the default namespace to match the root element's own namespace; the two
            // following lines bind the uax and si prefixes.
            xmlWriter.WriteAttributeString("xmlns", @"http://opcfoundation.org/UA/2011/03/UANodeSet.xsd");
            xmlWriter.WriteAttributeString("xmlns", @"uax", null, @"http://opcfoundation.org/UA/2008/02/Types.xsd");
            xmlWriter.WriteAttributeString("xmlns", @"si", null, g_ExtensionNamespace);

            OpcConstants.OpcNamespaces.Export(xmlWriter);

            // the sequence of exporting the namespaces now determines the local index!
            // => now collect the local namespaces and the resource uris to the namespaces
            OpcUAKnownNodes.FinalWriteUsedAliases(xmlWriter);

            WriteExtensions(xmlWriter);
        }

        private void WriteExtensions(XmlWriter xmlWriter)
        {
            // Builds Extensions/Extension/si:Generator. The three WriteEndElement calls close them
            // innermost first, leaving UANodeSet open for the data.
            xmlWriter.WriteStartElement(@"Extensions");
            xmlWriter.WriteStartElement(@"Extension");
            xmlWriter.WriteStartElement(@"si", @"Generator", g_ExtensionNamespace);
            xmlWriter.WriteAttributeString(@"Product", @"IxsaLor");
            xmlWriter.WriteAttributeString(@"Edition", @"STEP 7 Professional");
            // The version text comes from settings.ProjectVersion.
            xmlWriter.WriteAttributeString(@"Version", m_ProjectVersion);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        private static bool CheckStructureItems(OPCMessageListSender messageList, IList<IStructureItem> items)
        {
            var result = true;

            foreach (var item in items)
            {
                // Called once per item, before that item is checked.
                OPCCommandTarget.AbortExportIfRequested();
                // If only one block is wrong don't stop anything, just tell the user that this block is wrong.
                if (!CheckStructureItem(item))
                {
                    // The item name is the only message argument; the loop continues so every
                    // inconsistent item in the list is reported.
                    messageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLInconsistentItem, new string[] { item.Name });
                    result = false;
                }
            }

            return result;
        }

        private static bool CheckStructureItem(IStructureItem item)
        {
            // The item must expose IBrowsable, and that object must in turn expose
            // IPropertyContainer. Otherwise an ArgumentException ends the check and propagates out
            // of CheckConsistency.
            var browsable = item.GetService(typeof(IBrowsable)) as IBrowsable;
            IPropertyContainer propertyContainer = null;
            if (browsable != null)
            {
                propertyContainer = ((IServiceProvider)browsable).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
            }
            if (propertyContainer == null)
            {
                throw new ArgumentException("The item is either no browsable or has no property container.", nameof(item));
            }
            var propertyAdapter = propertyContainer[g_PropertyAdapterForBlocks];
            if (propertyAdapter == null)
            {
                propertyAdapter = propertyContainer[g_PropertyAdapterForUDTs];
            }

            // If the adapter is not null and the isConsisten property is false then return false.
            if ((propertyAdapter == null) || ((bool)propertyAdapter.PropertyValue))
            {
                return true;
            }
            return false;
        }

        // load the DataTypeIdentifyerServive at once for avoiding time consuming every time
        private static void GetIdentityService(IStructureItem si)
        {
            // The working context of the item's root core object provides the DlcManager that
            // loads the provider by its type name.
            var softwareCoreObject = si.Root.GetService(typeof(ICoreObject)) as ICoreObject;
            var dataTypeService = softwareCoreObject.GetWorkingContext().DlcManager
                .Load("Siemens.Welrator.OpcUa.BusinessLogic.Services.OpcUaDataTypeIdentityServiceProvider") as
                OpcUa.Itf.Interfaces.Services.IOpcUaDataTypeIdentityServiceProvider;

            // Left null when the provider cannot be loaded, so TraverseAndExportOpcAccessibleData
            // calls this again for the next item.
            OpcUAKnownNodes.m_IdentityService = dataTypeService?.GetDataTypeService();
        }
    }
}
