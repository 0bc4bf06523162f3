namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Documents.DOLExternal;

    /// <summary>
    /// Document exporter interface.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.Lang.Documents.DOL.DocumentExporter")]
    internal interface IExporter
    {
        /// <summary>
        /// Export the document for a given instance of document provider to a corresponding file(s) on a the specified destination folder.
        /// </summary>
        /// <param name="destinationFolder">Destination folder.</param>
        /// <param name="fileNameWithoutExtension">file name without extension.</param>
        /// <param name="documentProvider">Document Provider.</param>
        /// <returns>exported file.</returns>
        IList<string> Export(string destinationFolder, string fileNameWithoutExtension, IDocumentProvider documentProvider);

        /// <summary>
        /// Export the document for a given instance of document provider to corresponding file(s) on a the specified destination folder.
        /// </summary>
        /// <param name="destinationFolder">Destination folder.</param>
        /// <param name="documentProvider">Document Provider.</param>
        /// <returns>exported file.</returns>
        IList<string> Export(string destinationFolder, IDocumentProvider documentProvider);
    }
}
