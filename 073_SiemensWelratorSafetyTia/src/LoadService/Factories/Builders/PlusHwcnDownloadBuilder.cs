/*
 * Decides whether a hardware-configuration download for particular PLC targets needs a failsafe
 * handler, and has the shared load-service factory create it. CanBuildLoadHandler rejects an empty
 * object list or a conflict with existing handlers, then scans the objects to load. CreateHandler
 * is meant to follow a positive result. The alias imported here names the loadable
 * hardware-configuration type that the scan looks for.
 */
using LoadableHWConfigurationS7Data = global::Siemens.Welrator.Lang.Model.Blocks.LoadableHWConfigurationS7Data;
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Tia.LoadService.Handlers;

    class PlusHwcnDownloadBuilder : Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders.DownloadBuilderBase
    {
        #region Constructors
        public PlusHwcnDownloadBuilder(IClassifier classifier,
                                       ILoadServiceBLFactory downloadServiceBlFactory,
                                       IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
        }
        #endregion

        #region Methods        
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            // The empty check returns before any scanning happens. The conflict check never
            // rejects anything here, because the override below always returns false.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0
                || HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            if (CanHandleObjectsToLoad(loadServiceData))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creation is left entirely to the factory supplied through the base constructor.
        /// </summary>
        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateFailsafePlusHwcnDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Any stops at the first object that qualifies, so one match among many objects is
            // enough to return true.
            return loadServiceData.FLoadData.ObjectsToLoad.Any(coreObject =>
            {
                // An object qualifies only if all three tests pass: it is a loadable hardware
                // configuration, the utilities wrapper calls it a Plus PLC or a Scope SD card, and
                // the classifier returns IsOther for its target.
                if (coreObject.GetObjectType().IsTypeOf(typeof(LoadableHWConfigurationS7Data)))
                {
                    if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(coreObject) || IecplUtilitiesWrapper.GetInstance().IsScopeSDCard(coreObject))
                    {                        
                        return Classifier.IsInDomain(coreObject.GetTarget()) == ClassifierResult.IsOther;
                    }
                }

                return false;
            });
        }

        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                                             ICoreObject offlineDevice)
        {
            // No existing handler blocks this builder, whatever the offline device is.
            return false;
        }

        #endregion
    }
}
