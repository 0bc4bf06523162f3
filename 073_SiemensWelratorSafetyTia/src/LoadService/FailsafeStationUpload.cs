/*
 * Abstract base for station uploads; it adds nothing to FailsafeUploadBase and only forwards its
 * constructor arguments.
 */
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FailsafeStationUpload : FailsafeUploadBase
    {
        internal FailsafeStationUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoLoadServiceBase)
        {
        }
    }
}
