/*
 * Document helpers: the unit name and path of a document, expanding a content document's path into
 * a string array, and the document and document-handle services for a target.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    internal interface IDocumentUtilities
    {
        string GetUnitName(SplDocument splDocument);

        string GetPath(SplDocument splDocument);

        string[] ExpandPath(VelvoTroDocument document);

        ISplDocumentService GetDocumentService(ICoreObject target);

        ISplDocumentHandleService GetDocumentHandleService(ICoreObject target);
    }
}
