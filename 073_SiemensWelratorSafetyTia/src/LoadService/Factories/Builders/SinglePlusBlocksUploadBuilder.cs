/*
 * Decides whether a single-block upload handler for plus blocks may be created, and creates it
 * through the load service factory. The upload determiner must report both a plus-blocks load type
 * and a single-block upload. The inherited relation check must also find no conflict with existing
 * handlers for the offline target.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class SinglePlusBlocksUploadBuilder : UploadBuilderBase
    {
        public SinglePlusBlocksUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer) : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // No validation happens here, so acceptance rests on CanBuildLoadHandler.
            return LoadServiceBlFactory.CreateSinglePlusBlocksUpload(loadServiceData);
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // The object test short-circuits the inherited conflict check when it fails.
            if (CanHandleObjectsToLoad(loadServiceData)
                && !HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                                                                 loadServiceData.LoadConnection.OfflineTarget))
            {
                return true;
            }

            return false;
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // This pairs the same load-type test as PlusBlocksStationUploadBuilder with
            // IsSingleBlockUpload instead of IsStationUpload, so the upload-kind answer is what
            // separates the two builders.
            return UploadDeterminer.IsPlusBlocksLoadType(loadServiceData)
                   && UploadDeterminer.IsSingleBlockUpload(loadServiceData);
        }
    }
}
