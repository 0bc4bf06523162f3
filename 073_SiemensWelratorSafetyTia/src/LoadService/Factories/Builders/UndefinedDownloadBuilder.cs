/*
 * Catch-all download builder: it accepts every request and creates an undefined-download handler
 * through the factory. CanBuildLoadHandler returns true without consulting CanHandleObjectsToLoad
 * or the conflict check. The conflict override throws NotSupportedException if it is called
 * directly.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class UndefinedDownloadBuilder : DownloadBuilderBase
    {
        public UndefinedDownloadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // Both arguments are ignored, so requests are accepted even when handlers already
            // exist for the same device.
            return true;
        }

        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateUndefinedDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // This returns false, yet CanBuildLoadHandler accepts regardless, so the two answers
            // are independent for this builder.
            return false;
        }

        protected override bool HasIncompatibleRelationToExistingLoadHandler(
            IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Calling this on this builder raises NotSupportedException instead of returning an
            // answer.
            throw new System.NotSupportedException("Not supported for this builder.");
        }
    }
}
