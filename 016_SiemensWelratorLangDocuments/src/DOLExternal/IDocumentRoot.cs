/*
 * Settable pair of the folder a document set belongs to and the list of documents in it.
 */
namespace Siemens.Welrator.Lang.Documents.DOLExternal
{
    using System.Collections.Generic;

    public interface IDocumentRoot
    {
        IFolder DocumentFolder { get; set; }

        IList<IDocument> Documents { get; set; }
    }
}
