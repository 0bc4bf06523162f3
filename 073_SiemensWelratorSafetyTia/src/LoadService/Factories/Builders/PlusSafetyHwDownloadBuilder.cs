/*
 * Decides whether a failsafe hardware download handler may be created, and creates it through the
 * load service factory. It refuses the request if any existing handler for the same offline device
 * is a StandardToFailsafePlusSoftwareDownload. Otherwise it requires the load type
 * "FAILSAFEOBJECTS_HW". Unlike the upload builders shown, it overrides the conflict check with its
 * own rule rather than using the inherited one.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interfaces.ActionTargetSystem;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class PlusSafetyHwDownloadBuilder : DownloadBuilderBase
    {
        public PlusSafetyHwDownloadBuilder(
            IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBlockLogic)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                 ILoadServiceData loadServiceData)
        {
            // The conflict test comes before the load-type test, so an incompatible existing
            // handler rejects the request before its type is examined. The overall answer equals
            // the combined condition either way.
            if (HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                                                             loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            if (CanHandleObjectsToLoad(loadServiceData))
            {
                return true;
            }

            return false;
        }

        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateFailsafePlusSafetyHwDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Exact, case-sensitive ordinal comparison, and a null LoadType throws.
            return loadServiceData.FLoadData.LoadData.LoadType.Equals("FAILSAFEOBJECTS_HW");
        }

        protected override bool HasIncompatibleRelationToExistingLoadHandler(
            IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Keeps only handlers whose offline target Equals offlineDevice and ignores the
            // dictionary keys, then reports whether any of them is a
            // StandardToFailsafePlusSoftwareDownload. Example: with handlers {1: that type for
            // device A} and device A the result is true; with device B it is false. An empty
            // dictionary gives false.
            return existingLoadHandlers.Where(handler => handler.Value.LoadServiceData.LoadConnection.OfflineTarget.Equals(offlineDevice)).ToList().Any(
                kvp => kvp.Value is StandardToFailsafePlusSoftwareDownload);
        }
    }
}
