/*
 * Restores documents from a PLC's online content into the offline target during an upload. The
 * document list comes from the PLC entity's document entries, chosen by the upload action: all of
 * them, those of the requested units, or only those whose names match the given online objects.
 * UploadDocuments reads a map of compressed blobs from the object found under the document
 * container RID and checks that every selected document has a blob. It then creates each offline
 * document, writes its inflated content and sets its user library attribute.
 * DeleteExistingOfflineDocumentObjects finds offline documents with the same name and joined path,
 * then either discards an in-work version of their by-copy instance or, when overwriting, deletes
 * them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload
{
    using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
    using System.IO.Compression;
    using UploadActionEnum = PlusBlockConsistencyService.UploadActionEnum;

    /// <summary>
    /// Holds the upload action, the RID source and the requested online objects for one upload, and
    /// reads the online and offline targets from the load context in every public method.
    /// </summary>
    internal class DocumentUploader
    {
        /// <summary>
        /// Decides which entity documents GetDocumentsToUpload selects, and only OverwriteBlocks
        /// lets the delete step remove offline objects outright.
        /// </summary>
        private readonly UploadActionEnum m_UploadAction;
        private readonly DocumentRidManager m_DocumentRidManager;
        /// <summary>
        /// Online objects whose names pick entity documents for every action other than SwComplete
        /// and Unit; a non-empty list also makes AreDocumentsToUpload return true whatever units
        /// are given.
        /// </summary>
        private readonly List<ICoreObject> m_OnlineDocumentsToLoad;
        private readonly IPlusLoadContext m_PlusLoadContext;

        public DocumentUploader(DocumentRidManager documentRidManager,
            UploadActionEnum uploadAction,
            List<ICoreObject> onlineDocumentsToLoad, IPlusLoadContext plusLoadContext)
        {
            m_DocumentRidManager = documentRidManager;
            m_UploadAction = uploadAction;
            m_OnlineDocumentsToLoad = onlineDocumentsToLoad;
            m_PlusLoadContext = plusLoadContext;
        }

        /// <summary>
        /// Returns an empty list when the source object can't be read or no document is selected,
        /// but passes through the null that CreateDocuments returns when the blob map can't be read
        /// or a document has no blob.
        /// </summary>
        public List<ICoreObject> UploadDocuments(VelvoTroContentInfo plcContentInfo,
            IList<string> unitsToUpload)
        {
            var asDocument = GetAsDocument();
            if (asDocument == null)
            {
                return new List<ICoreObject>();
            }

            var documents = GetDocumentsToUpload(plcContentInfo, unitsToUpload);
            if (documents.IsNullOrEmpty())
            {
                return new List<ICoreObject>();
            }

            var offlineDocumentCoreObjects = CreateDocuments(asDocument, documents);
            return offlineDocumentCoreObjects;
        }

        /// <summary>
        /// Collects the name of each created object in input order, keeping duplicates.
        /// </summary>
        public PEList<string> GetNamesToLogForSuccessfulUpload(
            List<ICoreObject> offlineDocumentCoreObjects)
        {
            var namesToLogForUpload = new PEList<string>();
            foreach (var offlineDocumentCoreObject in offlineDocumentCoreObjects)
            {
                namesToLogForUpload.Add(offlineDocumentCoreObject.GetName());
            }
            return namesToLogForUpload;
        }

        /// <summary>
        /// Block access is obtained in all cases, but the document container RID is only accessed
        /// when AreDocumentsToUpload finds something to load.
        /// </summary>
        public void ReadDocumentsFromOnline(VelvoTroContentInfo plcContentInfo, List<string> unitsToUpload)
        {
            var onlineBlockAccess = OnlineBlockAccess.GetBlockAccess(
                m_PlusLoadContext.LoadConnection.OnlineTarget,
                m_PlusLoadContext.LoadConnection.ClientSession);

            var areDocumentsToUpload = AreDocumentsToUpload(plcContentInfo, unitsToUpload);
            if (areDocumentsToUpload)
            {
                var docRID = m_DocumentRidManager.GetDocumentContainerEsSourceInfoRid();
                onlineBlockAccess.AccessBlock(docRID);
            }
        }

        /// <summary>
        /// Matches the selected online documents against existing offline ones; the flag passed on
        /// is true only for OverwriteBlocks, so with other actions only in-work by-copy versions
        /// are discarded and nothing is deleted.
        /// </summary>
        public void DeleteExistingOfflineDocumentObjects(VelvoTroContentInfo plcContentInfo,
            IList<string> unitsToUpload)
        {
            var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
            var onlineDocuments = GetDocumentsToUpload(plcContentInfo, unitsToUpload);
            var allOfflineDocumentObjectsToBeUploaded =
                GetOfflineDocumentObjectsToBeDeleted(offlineTarget, onlineDocuments);
            DeleteExistingOfflineDocumentObjects(offlineTarget, allOfflineDocumentObjectsToBeUploaded,
                m_UploadAction == UploadActionEnum.OverwriteBlocks);
        }

        private List<ICoreObject> CreateDocuments(IAsDataMapper splAsDocument, List<VelvoTroDocument> documents)
        {
            if (splAsDocument == null)
            {
                return null;
            }

            if (documents == null)
            {
                return null;
            }

            // The data under this attribute is read as a map from each document's Key to its
            // compressed bytes, and a failed read ends the method with null.
            var attrID = 4683u;
            var (success, fileContents) =
                splAsDocument.TryGetData<IReadOnlyDictionary<uint, byte[]>>(attrID);
            if (success.Failed)
            {
                return null;
            }

            // If any entry has no content, the method returns null before creating any document.
            if (documents.Any(document => !fileContents.ContainsKey(document.Key)))
            {
                return null;
            }

            var documentService = DocumentUtilities.Instance.GetDocumentService(m_PlusLoadContext.LoadConnection.OfflineTarget);
            var offlineDocumentCoreObjects = new List<ICoreObject>();
            // Documents are created one after another.
            foreach (var document in documents)
            {
                var path = DocumentUtilities.Instance.ExpandPath(document);
                var createdDocument = documentService.CreateDocument(document.DocumentName, path);
                var createdDocumentId = createdDocument.Id;

                // Each blob is raw Deflate data and is inflated completely into memory before it
                // is written to the new document.
                using (var decompressedStream = new MemoryStream())
                {
                    if (fileContents.TryGetValue(document.Key, out var fileInfo))
                    {
                        using (var compressedStream = new MemoryStream(fileInfo))
                        using (var decompressionStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                        {
                            decompressionStream.CopyTo(decompressedStream);

                            // CopyTo leaves the position at the end of the stream, so it is reset
                            // to zero; without this WriteContent would read no bytes.
                            decompressedStream.Position = 0;
                            documentService.WriteContent(createdDocumentId, decompressedStream);
                        }
                    }
                    else
                    {
                        // If we can not find the blob it means that we incorrectly parsed the XML document
                        return null;
                    }
                }

                // The new document's id is turned into a core object handle, which is what the
                // returned list and the library attribute step work on.
                var offlineDocumentCoreObject =
                    DocumentUtilities.Instance.GetDocumentHandleService(m_PlusLoadContext.LoadConnection.OfflineTarget)
                        .TryGetDocumentHandle(createdDocumentId);

                SetUserLibraryExpandoAttribute(document, offlineDocumentCoreObject);

                offlineDocumentCoreObjects.Add(offlineDocumentCoreObject);
            }

            return offlineDocumentCoreObjects;
        }
        /// <summary>
        /// Relevant only for ILTs.
        /// Corresponds to DocumentInfoForDownload.IsUserLibraryElement.
        /// </summary>
        private void SetUserLibraryExpandoAttribute(VelvoTroDocument document,
            ICoreObject offlineDocumentCoreObject)
        {
            // Documents that are not user library types still go through the helper, with a null
            // blob.
            CoreXmlBlob sourceInfoBlob = null;
            if (document.IsUserLibraryType)
            {
                sourceInfoBlob = new CoreXmlBlob(document.UserLibraryTypeInfoBlob);
            }
            LibraryTypeHelper.SetIsUserLibraryElementExpandoAttribute(offlineDocumentCoreObject, sourceInfoBlob);
        }

        private bool AreDocumentsToUpload(VelvoTroContentInfo plcContentInfo, IList<string> unitsToUpload)
        {
            // Any explicitly requested online object is enough; only otherwise are entity
            // documents checked against the units, so an empty request list with units ["U1"]
            // gives true only if some entity document has UnitName "U1".
            if (m_OnlineDocumentsToLoad.Count != 0)
            {
                return true;
            }

            var plcEntityDocuments = GetPlcEntityDocuments(plcContentInfo);
            return plcEntityDocuments != null
                && plcEntityDocuments.Documents.Any(document => unitsToUpload.Contains(document.UnitName));
        }

        internal virtual IAsDataMapper GetAsDocument()
        {
            // Resolves the document container RID to a proxy object; a failed lookup gives null,
            // which makes UploadDocuments return an empty list.
            var docRID = m_DocumentRidManager.GetDocumentContainerEsSourceInfoRid();
            Siemens.Automation.OMSPlus.Managed.Object asObject = null;
            if (m_PlusLoadContext.LoadConnection.ClientSession.ProxyObjectRoot
                .GetObjectFromID((uint)docRID, ref asObject).Failed)
            {
                return null;
            }
            {
                var splAsDocument = SPLOMSPlusObject.Create(ref asObject, false);
                return splAsDocument;
            }
        }

        private List<VelvoTroDocument> GetDocumentsToUpload(VelvoTroContentInfo plcContentInfo, IList<string> unitsToUpload)
        {
            // A missing entity provider gives an empty list, so callers never get null from this
            // method.
            var entityProvider = GetPlcEntityDocuments(plcContentInfo);
            if (entityProvider == null)
            {
                return new List<VelvoTroDocument>();
            }

            var documents = new List<VelvoTroDocument>();
            switch (m_UploadAction)
            {
                // A full software upload takes every document entry of the entity.
                case UploadActionEnum.SwComplete:
                    documents.AddRange(entityProvider.Documents);
                    break;
                case UploadActionEnum.Unit:
                    {
                        // Units ["U1"] with entries A in U1 and B in U2 give [A]; the unit names
                        // are compared by exact string equality.
                        documents =
                            entityProvider.Documents.Where(plcEntityDocument =>
                                    unitsToUpload.Contains(plcEntityDocument.UnitName))
                                .ToList();
                        break;
                    }
                // This is a cross join filtered by name: requested objects A and C against entries
                // A and B give [A]. An entry is added once for each requested object with its
                // name, and several entries sharing one name are all added.
                default:
                    // For upload block and overwrite block we cannot simply take over all PlcBlocks from the PlcEntity
                    // because they contain the information about all PlcBlocks from the unit but we only want to upload
                    // specific PlcBlocks.
                    documents.AddRange(
                        m_OnlineDocumentsToLoad
                            .SelectMany(documentToUpload => entityProvider.Documents,
                                (documentToUpload, document) =>
                                    new {documentToUpload, document})
                            .Where(t => t.document.DocumentName == t.documentToUpload.GetName())
                            .Select(t => t.document));
                    break;
            }

            return documents;
        }

        private static PlcEntityDocuments GetPlcEntityDocuments(VelvoTroContentInfo plcContentInfo)
        {
            // A null content info passes null on to the factory, and callers treat a null provider
            // as having no documents.
            var plcEntityInfo = plcContentInfo?.GetEntity(EntityInstanceRid.TargetId);
            var entityProvider = PlcContentFactory.GetEntityProvider<PlcEntityDocuments>(plcEntityInfo);
            return entityProvider;
        }

        /// <summary>
        /// It can be the case that we want to overwrite existing blocks. When we have existing
        /// ILT and the library is used, we use the LibraryTypeHelperFacade.Instance in order
        /// to handle this.
        /// </summary>
        private static  void DeleteExistingOfflineDocumentObjects(ICoreObject offlineTarget,
            IEnumerable<ICoreObject> allOfflineDocumentObjectsToBeUploaded,
            bool isOverwrite)
        {
            // Each object is handled on its own: an in-work version of its by-copy instance is
            // discarded, otherwise the object is deleted only when isOverwrite is true, and in any
            // other case it stays.
            foreach (var offlineDocumentObjectToBeUploaded in allOfflineDocumentObjectsToBeUploaded)
            {
                var byCopyInstanceObject =
                    IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(offlineDocumentObjectToBeUploaded);
                if (byCopyInstanceObject != null && byCopyInstanceObject.HasVersion() && byCopyInstanceObject.IsInWork())
                {
                   LibraryTypeHelperFacade.Instance.DiscardLibraryTypeVersionBeforeRelinkInstance(byCopyInstanceObject.GetVersion(), DependencyInstantiationMode.Upload);
                }
                else
                {
                    if (isOverwrite)
                    {
                        var offlineTargetCoreObject = offlineDocumentObjectToBeUploaded;
                        offlineTarget.Context.DeleteObjects(offlineTargetCoreObject);
                    }
                }
            }
        }

        private IEnumerable<ICoreObject> GetOfflineDocumentObjectsToBeDeleted(ICoreObject offlineTarget,
            List<VelvoTroDocument> onlineDocuments)
        {
            if (onlineDocuments.IsNullOrEmpty())
            {
                return new List<ICoreObject>();
            }

            var allOfflineDocumentObjectsToBeUploaded = new List<ICoreObject>();
            var documentHandleService = DocumentUtilities.Instance.GetDocumentHandleService(offlineTarget);
            // The offline documents are listed once and reused for every online document.
            var offlineDocuments = DocumentUtilities.Instance.GetDocumentService(offlineTarget).GetDocuments().ToList();

            foreach (var document in onlineDocuments)
            {
                var tmp = offlineDocuments.Where(offlineDocument =>
                {
                    // Path segments are joined with "/". For example, ["Docs", "Sub"] gives
                    // "Docs/Sub". An empty path gives an empty string.
                    var offlinePath = string.Join("/", offlineDocument.Path);
                    // Name and joined path must both match, so one online document can match
                    // several offline documents, and the handle of each match is added.
                    return offlineDocument.Name == document.DocumentName && offlinePath == document.Path;
                }).Select(offlineDocument => documentHandleService.TryGetDocumentHandle(offlineDocument.Id));
                allOfflineDocumentObjectsToBeUploaded.AddRange(tmp);
            }

            return allOfflineDocumentObjectsToBeUploaded;
        }
    }
}
