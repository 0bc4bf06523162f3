/*
 * Declares two yes-or-no checks that classify a download from its ILoadServiceData.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal interface IDownloadDeterminer
    {
        bool IsSwUnitDownload(ILoadServiceData loadServiceData);

        bool IsSafetySwUnitDownload(ILoadServiceData loadServiceData);
    }
}
