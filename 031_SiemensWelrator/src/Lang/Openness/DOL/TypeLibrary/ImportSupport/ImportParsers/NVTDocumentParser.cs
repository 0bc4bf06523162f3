using System.IO;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// Provides type information by parsing an NVT Document.
    /// </summary>
    public class NVTDocumentParser : IImportParser
    {
        /// <summary>
        /// Parses the specified full document URL.
        /// </summary>
        /// <param name="fullFilePath">The full document URL.</param>
        /// <returns></returns>
        public string Parse(string fullFilePath)
        {
            // With NVT style values, the type name will always be equal to file name. 
            return Path.GetFileNameWithoutExtension(fullFilePath) + ".nvt";
        }
    }
}
