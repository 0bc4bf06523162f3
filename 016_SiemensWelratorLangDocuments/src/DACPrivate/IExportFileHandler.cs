/*
 * Contract for writing one string to one file path, implemented by ExportFileHandler.
 */
namespace Siemens.Welrator.Lang.Documents.DACPrivate
{
    internal interface IExportFileHandler
    {
        void CreateFile(string filePathName, string content);
    }
}
