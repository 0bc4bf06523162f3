using System.Collections.Generic;
using System.IO;
using Siemens.Automation.CommonServices.Library.Support;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The export transfer result, as its users build and read it: a library transfer's state and messages, with the
    /// files the export wrote.
    /// </summary>
    public class ExportTransferResult : BaseTransferResult
    {
        /// <summary>The files the export wrote.</summary>
        public List<FileInfo> ExportedDocuments { get; set; }
    }
}
