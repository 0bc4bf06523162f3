/*
 * Tests for the document service. A filtered service from SplDocumentServiceFactory.Create keeps
 * to the folder that its RelativePathPredicate names and shows paths without that prefix, while
 * the global service shows the full paths of the same storage. The doc-filter job traces which
 * storage changes pass a filter and how they are renamed. Other tests cover the order of features,
 * the name rules, the log record and the storage's own rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;
using Start;
using Xunit;

namespace Tests
{
    public class LangDocumentsDOLInternalTests
    {
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        [Fact]
        public void FilterJobPassesOnTheDocumentsAndChangesInScopeMappedAndHoldsBackTheRest()
        {
            // The scope is Unit1, the second argument holds the starting documents, and each
            // further argument is one change to the storage.
            string result = Host.Run("doc-filter", "Unit1", "Unit1/TYPES/A,Unit1/TYPES/B,Unit2/TYPES/C",
                "write:Unit1/TYPES/A", "write:Unit2/TYPES/C", "rename:Unit1/TYPES/B=Unit2/TYPES/B",
                "rename:Unit2/TYPES/C=Unit1/TYPES/C", "rename:Unit1/TYPES/C=UNIT1/TYPES/C", "rename:UNIT1/TYPES/C=Unit1/TYPES/D",
                "delete:Unit1/TYPES/A", "delete:Unit2/TYPES/B", "create:Unit1/TYPES/E");

            // The write in Unit2 is held back. Renaming B out of the scope is seen as a deletion
            // and renaming C into it as a creation. The rename that changes only Unit1's case
            // gives no line, and the rename from UNIT1 to Unit1/TYPES/D comes out as a rename.
            // Deleting in Unit2 is held back.
            Assert.Equal(Lines("before: TYPES/A, TYPES/B", "DataModified TYPES/A", "Delete Unit2/TYPES/B", "Create TYPES/C",
                "Rename TYPES/D", "Delete TYPES/A", "Create TYPES/E", "after: TYPES/D, TYPES/E"), result);
        }

        [Fact]
        public void FilteredServiceWorksInMappedTermsAndRefusesDocumentsOutOfScope()
        {
            var factory = new SplDocumentServiceFactory();
            ISplDocumentService global = factory.CreateGlobalService();
            SplDocument outside = global.CreateDocument("C", new[] { "Unit2" });
            ISplDocumentService filtered = factory.Create(new RelativePathPredicate(new[] { "Unit1" }));

            SplDocument created = filtered.CreateDocument("D", new[] { "TYPES" });
            filtered.WriteContent(created.Id, new MemoryStream(new byte[] { 7 }));

            // The global service sees the Unit1 prefix that the filtered service adds, and the
            // filtered one sees the path without it.
            Assert.Equal(new[] { "Unit1", "TYPES" }, global.GetDocument(created.Id).Path);
            Assert.Equal(new[] { "TYPES" }, filtered.GetDocument(created.Id).Path);
            Assert.True(filtered.TryReadContent(created.Id, out Stream content));
            Assert.Equal(7, content.ReadByte());
            // Documents outside the scope are refused: GetDocument and DeleteDocument throw, and
            // TryGetDocument returns false.
            Assert.Throws<ArgumentException>(() => filtered.GetDocument(outside.Id));
            Assert.Throws<ArgumentException>(() => filtered.DeleteDocument(outside.Id));
            Assert.False(filtered.TryGetDocument(outside.Id, out _));
            // The invalid id throws the same ArgumentException as a document outside the scope.
            Assert.Throws<ArgumentException>(() => filtered.GetDocument(SplDocumentId.Invalid));
        }

        [Fact]
        public void FilteredRenameWithoutANewPathKeepsTheDocumentInItsFolder()
        {
            var factory = new SplDocumentServiceFactory();
            ISplDocumentService global = factory.CreateGlobalService();
            ISplDocumentService filtered = factory.Create(new RelativePathPredicate(new[] { "Unit1" }));
            SplDocument created = filtered.CreateDocument("D", new[] { "TYPES" });

            // A null path keeps the document's folder and changes only its name.
            filtered.RenameDocument(created.Id, "E", null);

            Assert.Equal(new[] { "Unit1", "TYPES" }, global.GetDocument(created.Id).Path);
            Assert.Equal("E", filtered.GetDocument(created.Id).Name);
        }

        [Fact]
        public void FeaturesJobAppliesTheLowestPriorityNumberNextToTheStorageAndEachFeatureOnce()
        {
            // The features come in order of their priority numbers, and the scope adds
            // PredicateFeature with 100 even though it was not asked for.
            Assert.Equal("ThreadSynchronizationFeature 1 > NameValidationFeature 50 > PredicateFeature 100",
                Host.Run("doc-features", "NameValidation,ThreadSynchronization", "Unit1"));

            var factory = new SplDocumentServiceFactory();
            // Asking twice for NameValidation still leaves a single feature after PickFeatures.
            Assert.Single(SplDocumentServiceFactory.PickFeatures(
                factory.CreateFeatures(DocumentServiceFeatures.NameValidation).Concat(factory.CreateFeatures(DocumentServiceFeatures.NameValidation))));
            // The name validation inside the filter sees the storage's path, whose unit is no valid name.
            ISplDocumentService filtered = factory.Create(new RelativePathPredicate(new[] { "1Unit" }), DocumentServiceFeatures.NameValidation);
            Assert.Throws<ArgumentException>(() => filtered.CreateDocument("D", new[] { "TYPES" }));
        }

        [Fact]
        public void NameMatchJobAcceptsOnlyNamesThatTheNameMatcherMatches()
        {
            // The job accepts a name that starts with an underscore, refuses one that starts with
            // a digit and refuses a unit name with a space, each with its own message.
            Assert.Equal(Lines("U/TYPES/_Motor_1: accepted", "U/TYPES/1Motor: refused, '1Motor' is not a valid PLC name.",
                "Bad unit/TYPES/X: refused, 'Bad unit' is not a valid unit name."),
                Host.Run("name-match", "U/TYPES/_Motor_1", "U/TYPES/1Motor", "Bad unit/TYPES/X"));
        }

        [Fact]
        public void NamesHaveOneTo128LettersDigitsOrUnderscoresNotStartingWithADigit()
        {
            var matcher = new NameMatcher();

            // 128 letters is the longest name that passes; 129 fails.
            Assert.True(matcher.MatchesPlcName(new string('a', 128)));
            Assert.False(matcher.MatchesPlcName(new string('a', 129)));
            Assert.False(matcher.MatchesPlcName(""));
            // A trailing newline fails, so the whole string must match the pattern.
            Assert.False(matcher.MatchesPlcName("a\n"));
            Assert.False(matcher.MatchesPlcName(null));
            // Unit names refuse a dot and a letter outside A to Z.
            Assert.False(matcher.MatchesUnitName("Unit.A"));
            Assert.False(matcher.MatchesUnitName("Äpfel"));
        }

        [Fact]
        public void DocLogJobForwardsTheRecordWithItsDocumentAndRange()
        {
            // The record shows the operation, the document's full path and the start and end
            // positions as given.
            Assert.Equal("ReadContent Unit1/TYPES/A 3:1-3:8", Host.Run("doc-log", "readcontent", "Unit1/TYPES/A", "3:1", "3:8"));
        }

        [Fact]
        public void StorageRefusesTakenNamesAndChangesOfAReadOnlyStorageAndMovesSubDocumentsWithTheirFolder()
        {
            ISplDocumentService service = new SplDocumentServiceFactory().CreateGlobalService();
            SplDocument folder = service.CreateDocument("G", new[] { "U" });
            SplDocument inner = service.CreateDocument("A", new[] { "U", "G" });

            // The taken name is compared without case, so A in u/g clashes with A in U/G.
            Assert.Throws<ArgumentException>(() => service.CreateDocument("A", new[] { "u", "g" }));
            // GetUniqueDocumentName adds a number suffix to a name that is taken in that folder.
            Assert.Equal("A_1", service.GetUniqueDocumentName("A", new[] { "U", "G" }));
            service.RenameDocument(folder.Id, "H", null);
            // Renaming the folder document changes the path of the document stored under it.
            Assert.Equal(new[] { "U", "H" }, service.GetDocument(inner.Id).Path);
            service.DeleteDocument(folder.Id);
            // Deleting the folder also deletes the document under it, so the storage is empty.
            Assert.Empty(service.GetDocuments());

            ISplDocumentService readOnly = new SplDocumentServiceFactory(isReadOnly: true).CreateGlobalService();
            // A read-only storage refuses the creation with an InvalidOperationException, not an
            // ArgumentException.
            Assert.Throws<InvalidOperationException>(() => readOnly.CreateDocument("A"));
        }
    }
}
