/*
 * Declares five yes-or-no checks on an ILoadServiceData: three about the scope of an upload
 * (safety unit, station, single block) and two about the load type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal interface IUploadDeterminer
    {
        bool IsSafetyUnitUpload(ILoadServiceData loadServiceData);
        bool IsStationUpload(ILoadServiceData loadServiceData);
        bool IsSingleBlockUpload(ILoadServiceData loadServiceData);
        bool IsFailsafeLoadType(ILoadServiceData loadServiceData);
        bool IsPlusBlocksLoadType(ILoadServiceData loadServiceData);
    }
}
