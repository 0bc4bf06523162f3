/*
 * Decides whether a failsafe station upload handler may be created, and creates it through the
 * load service factory. The upload determiner must report both a failsafe load type and a station
 * upload. The inherited relation check must also find no conflict with handlers already registered
 * for the offline target.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class PlusSafetyStationUploadBuilder : UploadBuilderBase
    {
        public PlusSafetyStationUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // The short-circuit skips the conflict check whenever the object test fails.
            if (CanHandleObjectsToLoad(loadServiceData)
                && !HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                                                                 loadServiceData.LoadConnection.OfflineTarget))
            {
                return true;
            }

            return false;
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // PlusSdCardUploadBuilder calls this same factory method for failsafe station uploads
            // read from a card.
            return LoadServiceBlFactory.CreatePlusSafetyStationUpload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // The load type is checked through the determiner rather than against a string
            // literal, as ClassicBlocksUploadBuilder does. The same two determiner answers lead
            // PlusSdCardUploadBuilder to pick CreatePlusSafetyStationUpload.
            return UploadDeterminer.IsFailsafeLoadType(loadServiceData) && UploadDeterminer.IsStationUpload(loadServiceData);
        }
    }
}
