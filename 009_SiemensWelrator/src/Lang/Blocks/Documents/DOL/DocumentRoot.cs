namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Welrator.Lang.Documents.DOLExternal;
    using System.Collections.Generic;

    /// <summary>
    /// Root holding the document folder and its documents.
    /// </summary>
    internal class DocumentRoot : IDocumentRoot
    {
        /// <summary>
        /// Folder where the documents below are placed.
        /// </summary>
        public IFolder DocumentFolder { get; set; }

        public IList<IDocument> Documents { get; set; }
    }
}
