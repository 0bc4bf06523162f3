using System;
using System.Collections.Generic;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Start;
using Xunit;

namespace Tests
{
    public class LangBlockInterfaceTests
    {
        const string Namespace = "http://www.plc-schemas.example/automation/Openness/SW/Interface/";

        [Fact]
        public void IfaceXmlJobExportsTheSectionsTheInterfacesFactoryMakesForAFunctionBlock()
        {
            // The interface reads the MDD's data type bits (256) by the type class UInt8, maps the project's version (V21) to its parts'
            // version, makes its root of kind FB (read as StaticInterface) with its context and sections and stores their offsets;
            // the export lists each section by the id its line carries (ModelHelper.MapSectionID: Input 2 ... Constant 8).
            string result = Host.Run("iface-xml", "Motor", "<Sections");
            Assert.StartsWith(string.Join(Environment.NewLine, "initialize interface of Motor: done", "export: written",
                $"<Sections xmlns=\"{Namespace}v3\">", "  <AttributeList />", "  <Section Name=\"Input\" />", "  <Section Name=\"Output\" />",
                "  <Section Name=\"InOut\" />", "  <Section Name=\"Static\" />", "  <Section Name=\"Temp\" />", "  <Section Name=\"Constant\" />", "</Sections>"), result);
            Assert.EndsWith("import <Sections: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Sections; MsgXMLIsNotValid) (in XmlExportImport.GetSectionFromXml)", result);
        }

        [Fact]
        public void IfaceXmlImportsOnlyASectionsRootInAnInterfaceNamespaceOfASupportedVersion()
        {
            string result = Host.Run("iface-xml", "Motor", "<Sections/>", "<Sections xmlns='http://other/v1'/>", $"<Sections xmlns='{Namespace}v4'/>");
            Assert.Contains("import <Sections/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (namespace not found in xml file; ) (in OpennessXmlHandling.CheckNamespaceString)", result);
            Assert.Contains("import <Sections xmlns='http://other/v1'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (wrong format of namespace version:; http://other/v1) (in OpennessXmlHandling.CheckNamespaceString)", result);
            Assert.Contains($"import <Sections xmlns='{Namespace}v4'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (not supported namespace version:; {Namespace}v4) (in OpennessXmlHandling.CreateSchemaInformation)", result);
        }

        [Fact]
        public void IfaceXmlChecksAVersion2ImportAgainstItsSchemaAndHandsItToTheFunctionBlocksImporter()
        {
            string xml = $"<Sections xmlns='{Namespace}v2'><Section Name='Input'><Member Name='Start' Datatype='Bool'/></Section></Sections>";
            Assert.Contains($"import {xml}: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgOpennessImportFailed (Motor; MsgBlockReadOnly) (in OfficialImporterBase.Import)",
                Host.Run("iface-xml", "Motor", xml));
        }

        [Fact]
        public void ExportSortsAValueKeyThatIsAPrefixOfAnotherBeforeItWhicheverSideItIsOn()
        {
            // The exporter orders start values by their member paths with its own comparer; "a" must sort before "a[1]" and "ab"
            // from both sides, else the order is inconsistent.
            Type comparerType = typeof(Siemens.Welrator.Lang.BlockInterface.ExportImport.BlockInterfaceExporter)
                .GetNestedType("MemberIDStringIndexComparer", BindingFlags.NonPublic);
            var comparer = (IComparer<string>)Activator.CreateInstance(comparerType, 0);
            Assert.True(comparer.Compare("a", "ab") < 0);
            Assert.True(comparer.Compare("ab", "a") > 0);
            Assert.True(comparer.Compare("a[1]", "a") > 0);
        }

        [Fact]
        public void IfaceXmlChecksAnImportAgainstTheOpennessSchemaAndHandsItToTheFunctionBlocksImporter()
        {
            // SW.Interface_v3.xsd (embedded in the block assembly) takes a well-formed interface; the official importer of a function
            // block's family (BlockTypeFamily.Function_Block, the FB its context gives) refuses the block as read-only.
            string xml = $"<Sections xmlns='{Namespace}v3'><Section Name='Input'><Member Name='Start' Datatype='Bool'><Comment><MultiLanguageText Lang='en-US'>on</MultiLanguageText></Comment></Member></Section>"
                + "<Section Name='Static'><Member Name='Speed' Datatype='Int'><StartValue>100</StartValue></Member></Section></Sections>";
            string refused = $"<Sections xmlns='{Namespace}v3'><Section Name='Input'><Member Name='Start'/></Section></Sections>";
            string result = Host.Run("iface-xml", "Motor", xml, refused);
            Assert.Contains($"import {xml}: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgOpennessImportFailed (Motor; MsgBlockReadOnly) (in OfficialImporterBase.Import)", result);
            Assert.Contains($"import {refused}: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Motor; OpennessXmlHandling: The required attribute 'Datatype' is missing. (line 1, position 109) (in XmlExportImport.PerformAldeDorImportCore)", result);
        }

        [Fact]
        public void SettingOrClearingOnePartFlagKeepsThePartsOtherFlags()
        {
            // The check and repair of the no-copy flag sets and clears NoCopy alone; a part's no-shadow flag stays as it was.
            ICoreObject part = new CoreContext().CreateObject(InterfacePartData.TypeId, null, null);
            part.SetPartFlags(InterfacePartFlag.NoShadow);
            part.SetPartFlags(InterfacePartFlag.NoCopy);
            Assert.True(part.Has(InterfacePartFlag.NoShadow | InterfacePartFlag.NoCopy));
            part.SetPartFlags(InterfacePartFlag.NoCopy, false);
            Assert.True(part.Has(InterfacePartFlag.NoShadow));
            Assert.False(part.Has(InterfacePartFlag.NoCopy));
        }
    }
}
