/*
 * Turns resource document content into a string of prepared document content.
 */
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface IContentBuilder
    {
        string PrepareContent(IResourceDocumentContent resourceDocumentContent);
    }
}
