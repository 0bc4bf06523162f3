/*
 * Decides whether a classic-block upload handler may be created for a load request, and creates it
 * through the load service factory. A request qualifies only when its load type equals "S7BLOCK"
 * and the inherited relation check finds no conflict with existing handlers for the same offline
 * target. CreateHandler does no checks of its own, so CanBuildLoadHandler is the gate that decides
 * acceptance.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class ClassicBlocksUploadBuilder : UploadBuilderBase
    {
        public ClassicBlocksUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // Construction is left entirely to the factory, and no validation happens here.
            return LoadServiceBlFactory.CreateFailsafeClassicBlocksUpload(loadServiceData);
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // Both conditions must hold. The load-type test runs first and short-circuits, so the
            // relation check against existing handlers is skipped when the type does not match.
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
            // string.Equals is an exact, case-sensitive ordinal match, so "S7Block" is rejected,
            // and a null LoadType throws here instead of returning false.
            return loadServiceData.FLoadData.LoadData.LoadType.Equals("S7BLOCK");
        }
    }
}
