/*
 * Marks feedback as belonging to a download or to an upload.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal enum LoadContext
    {
        Download,
        Upload
    }
}
