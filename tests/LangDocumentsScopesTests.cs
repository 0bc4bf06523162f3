/*
 * Checks document scopes in three ways: through the doc-scope job run by Host, which lists the
 * documents a scope passes on; through equality and hashing of SplDocumentScope values built from
 * bare core objects; and through a BinaryFormatter round trip of a document handle exception. The
 * job tests all use one device and document layout, sent as the first two job arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Start;
using Xunit;

namespace Tests
{
    public class LangDocumentsScopesTests
    {
        /// <summary>
        /// PLC_1 has the units Unit1 and Unit2, and PLC_2 has none. Commas separate devices, and
        /// colons separate a device from its units.
        /// </summary>
        const string Devices = "PLC_1:Unit1:Unit2,PLC_2";
        /// <summary>
        /// Old is no listed device, and the Unit1 under PLC_2 is not one of PLC_2's units.
        /// </summary>
        const string Docs = "PLC_1/Unit1/Types/A,PLC_1/Unit1/Any/B,PLC_1/Unit2/Types/C,PLC_1/Lib/Types/D,PLC_2/Unit1/Types/E,Old/U/Types/F";

        /// <summary>
        /// Puts the layout in front of the scope arguments. The job answers with the documents that
        /// pass, sorted and joined by ", ", or with "none".
        /// </summary>
        static string Scope(params string[] scope) => Host.Run("doc-scope", new[] { Devices, Docs }.Concat(scope).ToArray());

        [Fact]
        public void ScopeJobPassesOnTheDocumentsOfEachScopeAndHoldsBackTheRest()
        {
            // Every document passes, even F of the unlisted device Old.
            Assert.Equal("Old/U/Types/F, PLC_1/Lib/Types/D, PLC_1/Unit1/Any/B, PLC_1/Unit1/Types/A, PLC_1/Unit2/Types/C, PLC_2/Unit1/Types/E", Scope("project"));
            // The target name matches PLC_1 even though its case differs. D, which lies outside
            // any unit, passes; B, filed under Any, does not.
            Assert.Equal("PLC_1/Lib/Types/D, PLC_1/Unit1/Types/A, PLC_1/Unit2/Types/C", Scope("target", "plc_1"));
            // The units scope strips the target from each path, while units-nomap keeps it. Lib is
            // no unit, so D is held back in both.
            Assert.Equal("Unit1/Any/B, Unit1/Types/A, Unit2/Types/C", Scope("units", "PLC_1"));
            Assert.Equal("PLC_1/Unit1/Any/B, PLC_1/Unit1/Types/A, PLC_1/Unit2/Types/C", Scope("units-nomap", "PLC_1"));
            // E lies under a Unit1 that PLC_2 does not list, so nothing passes.
            Assert.Equal("none", Scope("units", "PLC_2"));
            // With Any as the type, A and B of Unit1 both pass, but C of Unit2 does not.
            Assert.Equal("PLC_1/Unit1/Any/B, PLC_1/Unit1/Types/A", Scope("unit", "PLC_1/Unit1", "Any"));
        }

        [Fact]
        public void ScopesAreEqualKeysExactlyWhenTheyCoverTheSameDocuments()
        {
            var context = new CoreContext();
            ICoreObject plc = context.CreateObject(TypeId.InvalidId, null, null), other = context.CreateObject(TypeId.InvalidId, null, null);

            Assert.Equal(SplDocumentScope.Target(plc, SplDocumentType.Types), SplDocumentScope.Target(plc, SplDocumentType.Types));
            Assert.Equal(SplDocumentScope.Unit(plc, SplDocumentType.Types).GetHashCode(), SplDocumentScope.Unit(plc, SplDocumentType.Types).GetHashCode());
            Assert.Equal(SplDocumentScope.AllUnitsInTarget(plc, SplDocumentType.Types), SplDocumentScope.AllUnitsInTarget(plc, SplDocumentType.Types));
            // The mapping and no-mapping forms over the same target and type are different keys.
            Assert.NotEqual(SplDocumentScope.AllUnitsInTarget(plc, SplDocumentType.Types), SplDocumentScope.AllUnitsInTargetNoMapping(plc, SplDocumentType.Types));
            Assert.NotEqual(SplDocumentScope.Target(plc, SplDocumentType.Types), SplDocumentScope.Unit(plc, SplDocumentType.Types));
            Assert.NotEqual(SplDocumentScope.Unit(plc, SplDocumentType.Types), SplDocumentScope.Unit(other, SplDocumentType.Types));
            Assert.Same(SplDocumentScope.AllDocumentsInProject, SplDocumentScope.AllDocumentsInProject);
            Assert.Throws<ArgumentNullException>(() => SplDocumentScope.Unit(null, SplDocumentType.Types));
            Assert.Throws<ArgumentNullException>(() => new SplDocumentServiceScopeFactory(new SplDocumentServiceFactory()).Create((ISplDocumentScope)null));
        }

        [Fact]
        public void DocumentHandleExceptionsKeepNameAndPathThroughSerialization()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new ContentOfDocumentNotReadableException("A", new List<string> { "Unit1", "Types" }));
            stream.Position = 0;
            // Name, Path and Message come only from the serialized bytes.
            var read = (DocumentHandleException)new BinaryFormatter().Deserialize(stream);

            Assert.Equal("A", read.Name);
            Assert.Equal(new[] { "Unit1", "Types" }, read.Path);
            // The path is joined with slashes in the message.
            Assert.Equal("Content of document with name 'A' and path 'Unit1/Types' was not readable.", read.Message);
            Assert.Throws<ArgumentNullException>(() => new DocumentForHandleNotFoundException("A", null));
        }
    }
}
