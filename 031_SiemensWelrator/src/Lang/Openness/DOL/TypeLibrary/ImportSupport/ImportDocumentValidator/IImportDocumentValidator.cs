using System.IO;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator
{
    /// <summary>
    /// The import document validator, as its users call it.
    /// </summary>
    public interface IImportDocumentValidator
    {
        bool CanGetImportSupportedFile(DirectoryInfo directoryPath, string fileName);

        FileInfo GetImportSupportedFile(DirectoryInfo directoryPath, string fileName);
    }
}
