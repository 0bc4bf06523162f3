/*
 * Brings the online document service into line with a given set of PLC entity documents, matching
 * them by the pair of name and path. UpdateOnlineDocumentCoreObjects deletes existing documents
 * that have no match straight away. For matched ones, it refreshes the fingerprints and the
 * IsInstanceOf link on their document handle. Incoming documents with no existing counterpart are
 * not created here. They are returned as deferred CreateDocumentAction objects, and each one
 * creates its document and applies the same two updates when the caller executes it. The document
 * service comes from a factory delegate each time it is needed, including at execute time.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
    using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
    using Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.Model.Online.Documents;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class OnlinePlusTargetUnmatchedDocumentStaticCache : IOnlinePlusTargetUnmatchedDocumentStaticCache, IOnlinePlusTargetDocumentCache
    {
        private readonly ISplDocumentHandleService m_DocumentHandleService;

        private readonly IDocumentUtilities m_DocumentUtilities;

        private Func<ISplDocumentService> GetDocumentService { get; }

        public OnlinePlusTargetUnmatchedDocumentStaticCache(
            Func<ISplDocumentService> getOnlineDocumentService,
            ISplDocumentHandleService documentHandleService,
            IDocumentUtilities documentUtilities)
        {
            this.GetDocumentService = getOnlineDocumentService ?? throw new ArgumentNullException(nameof(getOnlineDocumentService));
            this.m_DocumentHandleService = documentHandleService ?? throw new ArgumentNullException(nameof(documentHandleService));
            this.m_DocumentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
        }

        public IList<IDeferredAction> UpdateOnlineDocumentCoreObjects(PlcEntityDocuments allDocuments)
        {
            var documentsToDelete = new List<SplDocument>();
            // The set starts with every incoming document. Each match is removed below, so what
            // remains are the documents that must be created.
            var documentsToCreate = new HashSet<VelvoTroDocument>(allDocuments.Documents);
            var documentByNameAndPath = new Dictionary<(string Name, string Path), VelvoTroDocument>();

            foreach (var document in allDocuments.Documents)
            {
                var nameAndPath = (Name: document.DocumentName, Path: document.Path);
                // Add throws if two incoming documents share the same name and path, so the
                // incoming set must be unique on that pair.
                documentByNameAndPath.Add(nameAndPath, document);
            }

            var documentService = this.GetDocumentService.Invoke();

            // hold existing documents up-to-date
            foreach (var existingDocument in documentService.GetDocuments())
            {
                // The path is computed for the existing document so that its key is comparable
                // with the incoming (DocumentName, Path) keys.
                var path = DocumentUtilities.Instance.GetPath(existingDocument);
                var nameAndPath = (Name: existingDocument.Name, Path: path);

                // An existing document with no incoming counterpart is queued for deletion and
                // gets no update.
                if (!documentByNameAndPath.TryGetValue(nameAndPath, out var document))
                {
                    documentsToDelete.Add(existingDocument);
                    continue;
                }

                documentsToCreate.Remove(document);

                // If no handle is found, the matched document is kept but its fingerprints and
                // link are left as they are.
                var documentOnlineCoreObject = this.m_DocumentHandleService.TryGetDocumentHandle(existingDocument.Id);
                if (documentOnlineCoreObject != null)
                {
                    UpdateFingerprints(documentOnlineCoreObject, document);
                    UpdateIsInstanceOfLink(documentOnlineCoreObject, document);
                }
            }

            // Deletions run only after the loop over existing documents has finished, and they
            // take effect immediately, unlike creations.
            foreach (var document in documentsToDelete)
            {
                documentService.DeleteDocument(document.Id);
            }

            // Creations are only described here. Nothing is created until the caller runs Execute
            // on each returned action.
            var result = new List<IDeferredAction>(documentsToCreate.Count);
            foreach (var documentToCreate in documentsToCreate)
            {
                result.Add(new CreateDocumentAction(documentToCreate, this.GetDocumentService, this.m_DocumentHandleService, this.m_DocumentUtilities));
            }

            return result;
        }

        private static void UpdateFingerprints(ICoreObject onlineDocument, VelvoTroDocument document)
        {
            var fingerprintInfos = document.FingerprintInfoContainer.FingerprintInfos;
            // With null FingerprintInfos nothing is written. The update is also skipped quietly if
            // the handle offers no fingerprint provider or updater.
            if (fingerprintInfos != null)
            {
                var fpServiceProvider = onlineDocument.GetService<IFingerprintContainerServicesProvider>();
                var fpPlcContentWriter = fpServiceProvider?.GetService<VelvoTroContentFingerprintUpdater>();
                var fpInfos = ConvertToPlcContentFingerprintInfos();
                fpPlcContentWriter?.Update(fpInfos, FingerprintsXmlSerializationConfiguration);
            }

            // This copies each fingerprint into the content type, turning byte sequences into
            // arrays and materializing the fragments. A null Data or Fragments stays null.
            IEnumerable<PlcContentFingerprintInfo> ConvertToPlcContentFingerprintInfos()
            {
                return fingerprintInfos.Select(
                    fp => new PlcContentFingerprintInfo()
                    {
                        Id = fp.Id,
                        IsValid = fp.IsValid,
                        IsEnabled = fp.IsEnabled,
                        Data = fp.Data?.ToArray(),
                        Fragments = fp.Fragments?.Select(
                            fragment => new PlcContentFingerprintFragment()
                            {
                                Id = fragment.Id,
                                RawData = fragment.RawData?.ToArray(),
                            }).ToList(),
                    }).ToList();
            }
        }

        private static void UpdateIsInstanceOfLink(ICoreObject documentOnlineCoreObject, VelvoTroDocument document)
        {
            // User library types have the link ensured, and every other document has all
            // IsInstanceOf links removed. This way the link follows the flag on every update.
            if (document.IsUserLibraryType)
            {
                CreateIsInstanceOfLinkToTRef(documentOnlineCoreObject);
                return;
            }

            RemoveIsInstanceOfLink(documentOnlineCoreObject);
        }

        private static void CreateIsInstanceOfLinkToTRef(ICoreObject documentOnlineCoreObject)
        {
            // An existing link is left in place, so calling this repeatedly adds no duplicate
            // references.
            if (documentOnlineCoreObject.GetLinkedObject(OnlineDocumentHandleData.IsInstanceOf) != null)
            {
                return;
            }

            // The reference is created under the handle's parent. Without a parent or without the
            // handle's meta type, no link is made and nothing signals it.
            var targetDataModel = documentOnlineCoreObject.GetParent();
            if (targetDataModel == null)
            {
                return;
            }

            var typeInfo = documentOnlineCoreObject.Context.Meta.GetObjectType(OnlineDocumentHandleData.FullName);
            if (typeInfo == null)
            {
                return;
            }

            // create a reference in the target datamodel and link it to the current document
            var typeRef = documentOnlineCoreObject.Context.CreateTextualReference(Guid.NewGuid().ToString(), targetDataModel, typeInfo);
            documentOnlineCoreObject.AddLink(OnlineDocumentHandleData.IsInstanceOf, typeRef);
        }

        private static void RemoveIsInstanceOfLink(ICoreObject documentOnlineCoreObject)
        {
            documentOnlineCoreObject.RemoveLinks(OnlineDocumentHandleData.IsInstanceOf);
        }

        /// <summary>
        /// The serialization configuration passed to the fingerprint updater is the type's default
        /// value.
        /// </summary>
        private static FingerprintTransferConfiguration FingerprintsXmlSerializationConfiguration => default(FingerprintTransferConfiguration);

        /// <summary>
        /// Holds one incoming document plus the services it needs, so that creating the document
        /// can wait until the caller runs Execute.
        /// </summary>
        private class CreateDocumentAction : IDeferredAction
        {
            private readonly VelvoTroDocument m_Document;

            private readonly ISplDocumentHandleService m_DocumentHandleService;

            private readonly IDocumentUtilities m_DocumentUtilities;

            private Func<ISplDocumentService> GetDocumentService { get; }

            public CreateDocumentAction(VelvoTroDocument document, Func<ISplDocumentService> getDocumentService, ISplDocumentHandleService documentHandleService, IDocumentUtilities documentUtilities)
            {
                this.m_Document = document;
                this.GetDocumentService = getDocumentService;
                this.m_DocumentHandleService = documentHandleService;
                this.m_DocumentUtilities = documentUtilities;
            }

            public void Execute()
            {
                // The path is expanded by the injected utilities, and the document service is
                // resolved at execute time rather than when the action was built.
                var path = this.m_DocumentUtilities.ExpandPath(this.m_Document);
                var documentService = this.GetDocumentService.Invoke();
                var newDocument = documentService.CreateDocument(this.m_Document.DocumentName, path);

                // Once the document exists, it gets the same handle lookup and the same
                // fingerprint and link updates as a matched existing document.
                var documentOnlineCoreObject = this.m_DocumentHandleService.TryGetDocumentHandle(newDocument.Id);
                if (documentOnlineCoreObject != null)
                {
                    UpdateFingerprints(documentOnlineCoreObject, this.m_Document);
                    UpdateIsInstanceOfLink(documentOnlineCoreObject, this.m_Document);
                }
            }
        }
    }
}
