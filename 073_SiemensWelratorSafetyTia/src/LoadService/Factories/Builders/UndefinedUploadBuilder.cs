/*
 * Catch-all upload builder: it accepts every request and creates an undefined-upload handler
 * through the factory. CanBuildLoadHandler defers to CanHandleObjectsToLoad, which is constant
 * true. It never runs the inherited conflict check, so existing handlers for the same offline
 * target do not block it.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class UndefinedUploadBuilder : UploadBuilderBase
    {
        public UndefinedUploadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory loadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic,
            IUploadDeterminer uploadDeterminer) : base(classifier, loadServiceBlFactory, fBlockLogic, uploadDeterminer)
        {
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // Because CanHandleObjectsToLoad always returns true, this method always returns true,
            // and changing that override is what would narrow acceptance.
            if (CanHandleObjectsToLoad(loadServiceData))
            {
                return true;
            }

            return false;
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            return true;
        }

        public override IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            // The request is passed unchanged to the factory.
            return LoadServiceBlFactory.CreateUndefinedUpload(loadServiceData);
        }
    }
}
