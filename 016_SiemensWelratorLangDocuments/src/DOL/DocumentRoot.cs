/*
 * A plain settable holder that pairs a document folder with its documents; nothing is checked.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLExternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class DocumentRoot : IDocumentRoot
    {
        public IFolder DocumentFolder { get; set; }
        public IList<IDocument> Documents { get; set; }
    }
}
