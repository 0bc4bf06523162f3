/*
 * Extends the plus-block station upload check for software units. When the base check passed and
 * no block-regeneration headline was recorded, it adds a message that the safety unit cannot be
 * uploaded.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class SwUnitPlusBlocksStationUpload : PlusBlocksStationUpload
    {
        internal SwUnitPlusBlocksStationUpload(
            ILoadServiceData loadServiceData,
            IDtoLoadServiceBase dtoLoadServiceBase,
            IEnumerable<IUploadTransformer> uploadTransformers)
            : base(loadServiceData, dtoLoadServiceBase, uploadTransformers)
        {
        }

        public override void CheckBeforeUpload()
        {
            base.CheckBeforeUpload();

            // A null entry under "IecplRegenerateBlocks" means no regeneration headline was
            // recorded. Only then, and only when the base check did not fail, is the message
            // shown.
            if (!IsCheckBeforeUploadFailed 
                && LoadServiceData.LoadMessageHeadline["IecplRegenerateBlocks"] == null)
            {
                LoadPreviewMessageDisplay.DisplayNoSafetyUnitUploadAllowed(LoadServiceData);
            }
        }
    }
}
