/*
 * Decides whether a safety-unit station upload handler for plus blocks may be created, and creates
 * it through the load service factory. The upload determiner must report both a plus-blocks load
 * type and a safety-unit upload. The inherited relation check must also find no conflict with
 * existing handlers for the offline target.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class SwUnitPlusBlocksStationUploadBuilder : UploadBuilderBase
    {
        public SwUnitPlusBlocksStationUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer) : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // This is the same combined condition the sibling builders write as if/else, here as a
            // single expression. The short-circuit still skips the conflict check when the object
            // test fails.
            return CanHandleObjectsToLoad(loadServiceData)
                   && !HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                                                                    loadServiceData.LoadConnection.OfflineTarget);
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // No validation happens here, so acceptance rests on CanBuildLoadHandler.
            return LoadServiceBlFactory.CreateSwUnitPlusBlocksStationUpload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // This differs from PlusBlocksStationUploadBuilder only in asking IsSafetyUnitUpload
            // instead of IsStationUpload.
            return UploadDeterminer.IsPlusBlocksLoadType(loadServiceData)
                   && UploadDeterminer.IsSafetyUnitUpload(loadServiceData);
        }
    }
}
