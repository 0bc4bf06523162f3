/*
 * Wraps an XML documents provider, which must also expose a target document container, and adds
 * reading and writing against a core object. XML reads and writes, the provider id and the
 * Documents list are all passed through to the wrapped provider. A core-object read lists every
 * document from the target's document service and appends one PlcDocument per entry, with
 * fingerprints and a user library type blob for entries that have a document handle. A core-object
 * write does not copy documents itself. It asks the online target document cache to update its
 * document core objects from this provider and collects the deferred actions that update returns.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
    using Lang.Load.DOL.Online.Plus;
    using Loader.PlcContent.DOLExternal;
    using Loader.PlcContent.DOLInternal;
    using Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
    using PLInterface;
    using PLInternal.Documents.Tia;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.Online;
    using PlcLanguages.Fingerprints;
    using static PlcLanguages.Utilities.Collections;
    using PlcLanguages.Utilities.Toolbox;
    using PlcLanguages.Utilities.Toolbox.IEPCL;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    internal class PlcEntityDocuments : VelvoTroEntityProvider<XElement>, VelvoTroEntityProviderDeferred<ICoreObject>
    {
        /// <summary>
        /// Decides whether a document is a user library type and exports its library type
        /// information for GetLibraryInfo.
        /// </summary>
        private readonly ILibraryTypeHelperFacade m_LibraryTypeHelperFacade;
        private readonly IDocumentUtilities m_DocumentUtilities;

        /// <summary>
        /// Filled on the first successful lookup in GetTargetCache and reused afterwards, even when
        /// a later call passes a different target.
        /// </summary>
        private IOnlinePlusTargetDocumentCache m_TargetCache;
        private readonly VelvoTroEntityProvider<XElement> m_DocumentXmlProvider;
        /// <summary>
        /// The cast cannot yield null in practice, because the constructor rejects any provider
        /// that does not implement VelvoTroTargetDocuments.
        /// </summary>
        private VelvoTroTargetDocuments PlcTargetDocuments => m_DocumentXmlProvider as VelvoTroTargetDocuments;

        internal PlcEntityDocuments(VelvoTroEntityProvider<XElement> documentXmlProvider, ILibraryTypeHelperFacade libraryTypeHelperFacade, IDocumentUtilities documentUtilities)
        {
            m_DocumentXmlProvider = documentXmlProvider ?? throw new ArgumentNullException(nameof(documentXmlProvider));
            m_LibraryTypeHelperFacade = libraryTypeHelperFacade ?? throw new ArgumentNullException(nameof(libraryTypeHelperFacade));
            m_DocumentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
            if (!(documentXmlProvider is VelvoTroTargetDocuments))
            {
                throw new ArgumentException("The document xml provider must implement VelvoTroTargetDocuments.", nameof(documentXmlProvider));
            }
        }

        public string ProviderId => m_DocumentXmlProvider.ProviderId;
        /// <summary>
        /// Reads and replaces the document list held by the wrapped provider's container, so
        /// changes made here are seen by the XML provider too.
        /// </summary>
        public IEnumerable<VelvoTroDocument> Documents { get => PlcTargetDocuments.DocumentContainer.Documents; set => PlcTargetDocuments.DocumentContainer.Documents = value; }
        

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            return m_DocumentXmlProvider.WriteDestinationData(plcEntity, destinationData);
        }

        /// <summary>
        /// Collects the cache update's actions into the caller's list without running them, so the
        /// caller chooses when they execute.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject target, IList<IDeferredAction> deferredActions)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            deferredActions.AddRange(UpdateOnlineDocumentsCache(target));

            return true;
        }

        /// <summary>
        /// Runs the deferred actions straight away, in the order the cache returned them, and
        /// returns the result of the three-argument overload.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            IList<IDeferredAction> deferredActions = new List<IDeferredAction>();
            var retVal = WriteDestinationData(plcEntity, destinationData, deferredActions);
            foreach (IDeferredAction deferredAction in deferredActions)
            {
                deferredAction.Execute();
            }

            return retVal;
        }

        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            var documentHandleService = m_DocumentUtilities.GetDocumentHandleService(destinationData);
#pragma warning disable CA1806
            uint documentCounter = 0;  // DocumentCoreObjects and PlcDocuments don't have the same indexes. SPL documents don't have all types of plc documents
#pragma warning restore CA1806
            // The current documents are copied first, so the documents read here are appended
            // after any already held rather than replacing them.
            var documents = Documents.ToList();
            // Documents are numbered from 0 on each call, in the order the document service
            // returns them.
            foreach (var document in m_DocumentUtilities.GetDocumentService(destinationData).GetDocuments())
            {
                // A handle from TryGetDocumentHandle is passed to GetFingerprintInfos and
                // GetLibraryInfo only when one was found.
                ICoreObject documentCoreObject = documentHandleService.TryGetDocumentHandle(document.Id);

                // For an entry without a handle, FingerprintInfos is an empty sequence and
                // UserLibraryTypeInfoBlob is null.
                documents.Add(new PlcDocument
                {
                    Key = documentCounter,
                    DocumentName = document.Name,
                    UnitName = m_DocumentUtilities.GetUnitName(document),
                    Path = m_DocumentUtilities.GetPath(document),
                    FingerprintInfoContainer = new FingerprintInfoContainer { FingerprintInfos = documentCoreObject != null ? GetFingerprintInfos(documentCoreObject) : Enumerable.Empty<IFingerprintInfo>() },
                    UserLibraryTypeInfoBlob = documentCoreObject != null ? GetLibraryInfo(documentCoreObject) : null
                });
                documentCounter++;
            }

            // Replacing the whole list writes the result back into the wrapped provider's
            // container.
            Documents = documents;
            return true;
        }
      
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            return m_DocumentXmlProvider.ReadDestinationData(null, destinationData);
        }

        private bool IsValidUploadOnlineDestination(ICoreObject target)
        {
            // Only online objects and card reader slot data are accepted as upload destinations;
            // for any other target GetTargetCache yields null.
            return target.IsOnlineObject() || target.IsTypeOf(Automation.DomainModel.CardReaderSlotData.FullName);
        }

        private IList<IDeferredAction> UpdateOnlineDocumentsCache(ICoreObject target)
        {
            // A null cache, or one that is not the unmatched-document static cache, leaves
            // deferredActions null, and the method then returns an empty list.
            var targetCache = GetTargetCache(target) as IOnlinePlusTargetUnmatchedDocumentStaticCache;
            var deferredActions = targetCache?.UpdateOnlineDocumentCoreObjects(this);

            if (deferredActions == null)
            {
                deferredActions = new List<IDeferredAction>();
            }

            return deferredActions;
        }

        private IOnlinePlusTargetDocumentCache GetTargetCache(ICoreObject target)
        {
            // Validation and service resolution run only while no cache is stored, so a failed
            // lookup stores nothing and is tried again on the next call.
            if (m_TargetCache == null)
            {
                if (!IsValidUploadOnlineDestination(target))
                {
                    return null;
                }

                IOnlineDocumentService onlineDocumentService;
                // The online document service is resolved through the target's working context; if
                // it cannot be resolved, no cache is stored.
                if (!target.GetWorkingContext().DlcResolver.TryGet(out onlineDocumentService))
                {
                    return null;
                }

                m_TargetCache = onlineDocumentService.GetOnlineTargetDocumentCache(target);
            }

            return m_TargetCache;
        }

        private string GetLibraryInfo(ICoreObject documentCoreObject)
        {
            // not supported
            if(!m_LibraryTypeHelperFacade.IsUserLibraryType(documentCoreObject))
            {
                return null;
            }
            var stringBuilder = new StringBuilder();
            TextWriter stringWriter = new StringWriter(stringBuilder);
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            // The export writes into an XmlTextWriter over a StringWriter, and the method returns
            // the text that StringWriter holds.
            m_LibraryTypeHelperFacade.ExportLibraryTypeInformation(ExportMode.Binary, documentCoreObject, writer);
            return stringWriter.ToString();            
        }

        private static IEnumerable<IFingerprintInfo> GetFingerprintInfos(ICoreObject documentCoreObject)
        {
            var fingerprintContainer = documentCoreObject.GetService<IFingerprintContainer>();
            fingerprintContainer.ComputeFingerprints(); // otherwise get 0 valid fingerprints

            // ToList materialises the result at once, so the fingerprints are captured right after
            // they are computed. Fragments stays null for a fingerprint that does not implement
            // IFingerprintFragments or that has no fragments.
            return fingerprintContainer.Fingerprints.Select(fingerprint => new FingerprintInfo
            {
                Id = fingerprint.Id.ToString(),
                IsValid = fingerprint.IsValid,
                IsEnabled = fingerprint.IsEnabled,
                Data = fingerprint.RawData,
                Fragments = (fingerprint as IFingerprintFragments)?.Fragments?.Select(fragment => new FingerprintFragment
                {
                    Id = fragment.Key,
                    RawData = fragment.Value
                }).ToList()
            }).Cast<IFingerprintInfo>().ToList();
        }
    }
}
