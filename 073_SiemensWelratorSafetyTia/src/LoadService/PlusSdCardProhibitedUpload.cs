/*
 * Rejects the upload in its pre-upload check by always showing the no-station-upload message,
 * whatever objects are selected. Every other upload step comes unchanged from FailsafeUploadBase.
 */
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    // Any upload from SD card is prohibited:
    // -> PLUS
    internal class PlusSdCardProhibitedUpload : FailsafeUploadBase
    {
        public PlusSdCardProhibitedUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoLoadServiceBase)
        {
        }

        public override void CheckBeforeUpload() => LoadPreviewMessageDisplay.DisplayNoStationUploadAllowed(LoadServiceData);
    }
}
