/*
 * Decides whether a plus-blocks station upload handler may be created, and creates it through the
 * load service factory. The upload determiner must classify the request both as a plus-blocks load
 * type and as a station upload. The inherited relation check must also find no conflict with
 * existing handlers for the offline target. CreateHandler then forwards to the factory without
 * further checks.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class PlusBlocksStationUploadBuilder : UploadBuilderBase
    {
        public PlusBlocksStationUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // PlusSdCardUploadBuilder calls this same factory method for a plus-blocks station
            // upload, so both builders produce the same handler kind for such a request.
            return LoadServiceBlFactory.CreatePlusBlocksStationUpload(loadServiceData);
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // The object test short-circuits, so the conflict check runs only for requests this
            // builder could handle.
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
            // A plus-blocks request that is not a station upload is rejected here.
            // SinglePlusBlocksUploadBuilder and SwUnitPlusBlocksStationUploadBuilder test other
            // upload kinds for the same load type.
            return UploadDeterminer.IsPlusBlocksLoadType(loadServiceData)
                   && UploadDeterminer.IsStationUpload(loadServiceData);
        }
    }
}
