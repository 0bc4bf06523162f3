/*
 * Watches the SPL document handles of one controller target for fingerprint changes. The only
 * observed object type is DocumentHandleData's type. A changed object id resolves to a document
 * only when its core object exists, belongs to this target, and the document handle service
 * returns a document for it.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal class DocumentFingerprintModelChangeFilter : FingerprintModelChangeFilter<SplDocument>
{
    private readonly ISplDocumentHandleService m_SplDocumentHandleService;

    public override IEnumerable<TypeId> ObservedObjectTypes { get; }

    public DocumentFingerprintModelChangeFilter(ISwControllerTarget target, ISplDocumentHandleService splDocumentHandleService)
        : base(target)
    {
        m_SplDocumentHandleService = splDocumentHandleService ?? throw new ArgumentNullException(nameof(splDocumentHandleService));
        ObservedObjectTypes = new[] { DocumentHandleData.TypeId };
    }

    public override bool TryResolveChangedObject(ObjectId changedObjectID, out SplDocument? changedObject)
    {
        ICoreObject? coreObjectFromObjectId = GetCoreObjectFromObjectId(changedObjectID);
        if (coreObjectFromObjectId != null 
            && coreObjectFromObjectId.GetTarget() == m_Target
            && m_SplDocumentHandleService.TryGetDocument(coreObjectFromObjectId, out changedObject))
        {
            return true;
        }

        // Every failed check leaves the out value null, including the case where TryGetDocument
        // itself returned false.
        changedObject = null;
        return false;
    }
}
