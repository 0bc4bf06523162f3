/*
 * Contract for writing documents, keyed by file name, into a folder and returning the written
 * paths.
 */
namespace Siemens.Welrator.Lang.Documents.DACPrivate
{
    using System.Collections.Generic;

    internal interface IDocumentWriter
    {
        IList<string> WriteDocument(string folderPath, Dictionary<string, string> documents);
    }
}
