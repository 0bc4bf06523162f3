using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangBlockInterfaceTests
    {
        const string Namespace = "http://www.plc-schemas.example/automation/Openness/SW/Interface/";

        [Fact]
        public void IfaceXmlJobGoesPastTheDeviceDescriptionToTheTypeClassesAndRefusesMalformedXml()
        {
            // The interface reads the MDD's data type bits (256) by the type class UInt8, numbered past them.
            Assert.Equal(string.Join(Environment.NewLine,
                    "initialize interface of Motor: refused: ArgumentOutOfRangeException: Index was out of range. Must be non-negative and less than the size of the collection. (in BitArray.Get)",
                    "export: refused: ExportImportException: May not export into Block that is not initialized (in XmlExportImport.Export)",
                    "import <Sections: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Sections; MsgXMLIsNotValid) (in XmlExportImport.GetSectionFromXml)"),
                Host.Run("iface-xml", "Motor", "<Sections"));
        }

        [Fact]
        public void IfaceXmlImportsOnlyASectionsRootInAnInterfaceNamespaceOfASupportedVersion()
        {
            string result = Host.Run("iface-xml", "Motor", "<Block/>", "<Sections/>", "<Sections xmlns='http://other/v1'/>", $"<Sections xmlns='{Namespace}v4'/>");
            Assert.Contains("import <Block/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Sections; MsgXMLIsNotValid) (in XmlExportImport.GetSectionFromXml)", result);
            Assert.Contains("import <Sections/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (namespace not found in xml file; ) (in OpennessXmlHandling.CheckNamespaceString)", result);
            Assert.Contains("import <Sections xmlns='http://other/v1'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (wrong format of namespace version:; http://other/v1) (in OpennessXmlHandling.CheckNamespaceString)", result);
            Assert.Contains($"import <Sections xmlns='{Namespace}v4'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (not supported namespace version:; {Namespace}v4) (in OpennessXmlHandling.CreateSchemaInformation)", result);
        }

        [Fact]
        public void IfaceXmlImportOfAWellFormedInterfaceNeedsTheOpennessSchema()
        {
            string xml = $"<Sections xmlns='{Namespace}v3'><Section Name='Input'><Member Name='Start' Datatype='Bool'/></Section></Sections>";
            Assert.Contains($"import {xml}: refused: FileNotFoundException: Failed to find Schema: SW.Interface_v3.xsd (in OpennessXmlHandling.GetSchemaStream)",
                Host.Run("iface-xml", "Motor", xml));
        }
    }
}
