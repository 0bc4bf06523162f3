/*
 * Tests block-interface services: a host job that initializes, exports and imports a function
 * block's interface as Openness XML, plus direct checks of the export comparer, part flags,
 * structural-constant repair, part deletion, missing-root repair and error storage. The XML tests
 * feed the job one or more import strings and look for each one's outcome in the job's report,
 * which names the failing check and the method that raised it. Several repair tests build their
 * collaborators with Recorder.Of from a dictionary keyed by member names, so each test controls
 * exactly what the code under test reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.RootPart;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Start;
using Xunit;

namespace Tests
{
    public class LangBlockInterfaceTests
    {
        /// <summary>
        /// A schema version such as v2, v3 or v4 is appended to this base to form each interface
        /// namespace.
        /// </summary>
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
            // A bare "<Sections" is not well-formed XML, so the import is refused before any
            // section is read.
            Assert.EndsWith("import <Sections: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Sections; MsgXMLIsNotValid) (in XmlExportImport.GetSectionFromXml)", result);
        }

        [Fact]
        public void IfaceXmlImportsOnlyASectionsRootInAnInterfaceNamespaceOfASupportedVersion()
        {
            // The three inputs are checked in turn: no namespace, a namespace outside the
            // interface base, and the right base with version v4.
            string result = Host.Run("iface-xml", "Motor", "<Sections/>", "<Sections xmlns='http://other/v1'/>", $"<Sections xmlns='{Namespace}v4'/>");
            // A missing namespace fails in CheckNamespaceString, the first check.
            Assert.Contains("import <Sections/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (namespace not found in xml file; ) (in OpennessXmlHandling.CheckNamespaceString)", result);
            Assert.Contains("import <Sections xmlns='http://other/v1'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (wrong format of namespace version:; http://other/v1) (in OpennessXmlHandling.CheckNamespaceString)", result);
            // The v4 namespace passes the format check and fails later, in
            // CreateSchemaInformation, because no schema exists for that version.
            Assert.Contains($"import <Sections xmlns='{Namespace}v4'/>: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (not supported namespace version:; {Namespace}v4) (in OpennessXmlHandling.CreateSchemaInformation)", result);
        }

        [Fact]
        public void IfaceXmlChecksAVersion2ImportAgainstItsSchemaAndHandsItToTheFunctionBlocksImporter()
        {
            string xml = $"<Sections xmlns='{Namespace}v2'><Section Name='Input'><Member Name='Start' Datatype='Bool'/></Section></Sections>";
            // Version 2 passes validation, so the refusal comes from the importer, which finds the
            // block read-only.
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
            // Creates the nested comparer with a constructor argument of 0.
            var comparer = (IComparer<string>)Activator.CreateInstance(comparerType, 0);
            Assert.True(comparer.Compare("a", "ab") < 0);
            Assert.True(comparer.Compare("ab", "a") > 0);
            // "a[1]" also has "a" as a prefix and likewise sorts after it.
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
            // Both imports run against the same Motor block; the second lacks Datatype on its
            // member.
            string result = Host.Run("iface-xml", "Motor", xml, refused);
            // The valid import passes the schema and reaches the importer, which refuses it as
            // read-only.
            Assert.Contains($"import {xml}: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgOpennessImportFailed (Motor; MsgBlockReadOnly) (in OfficialImporterBase.Import)", result);
            // The schema rejects the missing Datatype attribute before the importer sees the
            // document, and the message gives the line and position.
            Assert.Contains($"import {refused}: refused: RecoverableOpennessXmlException: BlockInterfaceOpennessFeedbackServiceId: MsgAldeDorValidationFailed (Motor; OpennessXmlHandling: The required attribute 'Datatype' is missing. (line 1, position 109) (in XmlExportImport.PerformAldeDorImportCore)", result);
        }

        [Fact]
        public void SettingOrClearingOnePartFlagKeepsThePartsOtherFlags()
        {
            // The check and repair of the no-copy flag sets and clears NoCopy alone; a part's no-shadow flag stays as it was.
            ICoreObject part = new CoreContext().CreateObject(InterfacePartData.TypeId, null, null);
            // Calls without a second argument set a flag; the later call with false clears it.
            part.SetPartFlags(InterfacePartFlag.NoShadow);
            part.SetPartFlags(InterfacePartFlag.NoCopy);
            // Has with a combined mask is true only when both flags are set.
            Assert.True(part.Has(InterfacePartFlag.NoShadow | InterfacePartFlag.NoCopy));
            part.SetPartFlags(InterfacePartFlag.NoCopy, false);
            Assert.True(part.Has(InterfacePartFlag.NoShadow));
            Assert.False(part.Has(InterfacePartFlag.NoCopy));
        }

        [Fact]
        public void RepairOfDuplicateUsageUIdsOfOneStructuralConstantLeavesTheNextConstantsUsages()
        {
            // Constant A uses UId 5 twice, constant B UId 7 once: A's second usage gets a new UId (the declaration's next, 0).
            var answers = new Dictionary<string, Func<object[], object>>();
            // Both constants share the answers dictionary, which is keyed by member names, with
            // property getters under get_ names.
            var a = new StructuralConstant(Recorder.Of<IXmlPartRoot>(answers), 1, "A", "1", default(ConstantKind));
            var b = new StructuralConstant(Recorder.Of<IXmlPartRoot>(answers), 2, "B", "2", default(ConstantKind));
            a.AddUsage("x:1", 5);
            a.AddUsage("y:1", 5);
            b.AddUsage("z:1", 7);
            answers["get_HasConstants"] = _ => true;
            answers["get_Constants"] = _ => new List<IStructuralConstant> { a, b };
            // Every location lookup answers with a single value-use location built from the call's
            // second argument.
            answers["GetLocations"] = call => Recorder.Of<IIdentXRefLookupResult>(new Dictionary<string, Func<object[], object>> { ["GetEnumerator"] = _ =>
                ((IEnumerable<CrossRefLocation>)new[] { new CrossRefLocation(CrossRefAccessKind.STRUCTURE_CONSTANT_VALUE_USE_LOC, 0, "", 0, 0, (int)call[1]) }).GetEnumerator() });
            // The final true argument asks CheckRepair to repair, not only to report.
            new CheckRepairStructuralConstantsByIdent(Recorder.Of<IVersionElementWorkflowHandler>(answers), Recorder.Of<IConsistencyLogger>(answers))
                .CheckRepair(Recorder.Of<IDeclaration>(answers), true);
            // The first usage of UId 5 keeps it; the duplicate is renumbered.
            Assert.Equal(new[] { "x:1 5", "y:1 0" }, a.Usages.Select(u => u.Path + " " + u.UId));
            // B's single usage is left untouched even though it comes after A's repaired usage.
            Assert.Equal(new[] { "z:1 7" }, b.Usages.Select(u => u.Path + " " + u.UId));
        }

        [Fact]
        public void AnInvalidRootsSubPartThatAnotherRootStillUsesIsNotDeleted()
        {
            var context = new CoreContext();
            // invalidRoot, own and shared all live in container; otherRoot is created outside it.
            ICoreObject container = context.CreateObject(InterfacePartData.TypeId, null, null);
            ICoreObject invalidRoot = context.CreateObject(InterfaceVersionRootData.TypeId, container, null);
            ICoreObject otherRoot = context.CreateObject(InterfaceVersionRootData.TypeId, null, null);
            ICoreObject own = context.CreateObject(InterfacePartData.TypeId, container, null);
            ICoreObject shared = context.CreateObject(InterfacePartData.TypeId, container, null);
            invalidRoot.AddLinks(InterfaceVersionRootData.UsedParts, own, shared);
            own.AddLinks(InterfacePartData.UsedByVersions, invalidRoot);
            // shared is also used by otherRoot, which still needs it; own is used by the invalid
            // root alone.
            shared.AddLinks(InterfacePartData.UsedByVersions, invalidRoot, otherRoot);
            var collector = new SubPartsToDeleteCollector(container, new CheckAndRepairPartContainerServiceProvider());
            collector.CollectSubPartsToDelete(invalidRoot);
            // Parts held by other containers are added after the invalid root's own subparts have
            // been collected.
            collector.AddPartsFromOtherContainer();
            // The collector keeps the root and own, in that order; shared survives because another
            // root still uses it.
            Assert.Equal(new[] { invalidRoot, own }, collector.GetPartsToDelete());
        }

        [Fact]
        public void RepairOfAnInstanceDbWithoutRootPartWhoseSourceBlockIsMissingReportsItRepaired()
        {
            // The first root part lookup finds none; after the interface is initialized without a source there is one.
            int rootPartLookups = 0;
            var answers = new Dictionary<string, Func<object[], object>>
            {
                ["get_IsInstanceDB"] = _ => true,
                ["get_SourceBlockOfIDB"] = _ => null,
                ["GetSourceBlockOfInstanceDb"] = _ => null,
                ["GetLinkedObject"] = _ => null,
            };
            // rootPartLookups counts the calls, so the first GetRootPart returns null and every
            // later one returns an object.
            answers["GetRootPart"] = _ => rootPartLookups++ == 0 ? null : Recorder.Of<ICoreObject>(answers);
            var checker = new CheckRepairMissingRootPart(Recorder.Of<ICheckRepairMissingRootPartServiceProvider>(answers));
            // The last argument is false, and the result must still be Repaired once a root part
            // appears.
            Assert.Equal(RootPartState.Repaired, checker.Repair(Recorder.Of<IDeclaration>(answers), Recorder.Of<IConsistencyLogger>(answers), false));
        }

        [Fact]
        public void AMembersNewIdTakesAlongTheErrorsOfItsSubMembers()
        {
            // get_Declaration hands back an object built from the same dictionary, so
            // FeedbackContext reads as null there too.
            var answers = new Dictionary<string, Func<object[], object>> { ["get_FeedbackContext"] = _ => null };
            answers["get_Declaration"] = _ => Recorder.Of<IDeclaration>(answers);
            var errors = new ErrorStore(Recorder.Of<IStorageManager>(answers));
            // The error is stored on sub-member 3 of member 7, for its value property.
            errors.Set(new MemberID(new uint[] { 7, 3 }), MemberProperty.Value, new CompilerMessage("ValueOutOfRange"));
            // Renumbering member 7 to 9 must carry along the errors stored under its sub-members.
            errors.OnMemberIdChange(new MemberID(7), 9);
            // The error is now found under 9.3.
            Assert.NotNull(errors.GetError(new MemberID(new uint[] { 9, 3 }), MemberProperty.Value));
        }
    }
}
