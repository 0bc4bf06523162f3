/*
 * Allows a classic blocks upload unless the selected objects include one in the safety domain. In
 * that case it shows the message that no classic blocks upload is allowed.
 */
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FailsafeClassicBlocksUpload : FailsafeBlocksUploadBase
    {
        internal FailsafeClassicBlocksUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoLoadServiceBase)
        {
        }

        public override void CheckBeforeUpload()
        {
            // An empty list, or one with only non-domain objects, returns without showing any
            // message.
            if (!ObjectsToUploadListContainsFBlocks())
            {
                return;
            }

            LoadPreviewMessageDisplay.DisplayNoClassicBlocksUploadAllowed(LoadServiceData);
        }
    }
}
