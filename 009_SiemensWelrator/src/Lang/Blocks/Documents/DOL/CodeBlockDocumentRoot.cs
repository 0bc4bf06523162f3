/*
 * Plain settable holder pairing a document folder with its list of documents, with no logic.
 */
using CD = Siemens.Welrator.Lang.Documents.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class CodeBlockDocumentRoot : CD.IDocumentRoot
    {
        public CD.IFolder DocumentFolder { get; set; }
        public IList<CD.IDocument> Documents { get; set; }
    }
}
