/*
 * Creates the download handler for failsafe-compliant UDTs. CanBuildLoadHandler rejects an empty
 * load and then defers to CanHandleObjectsToLoad. CreateHandler returns the plus UDT download from
 * the base class's factory. On a plus PLC with a plus download description, only items whose
 * action is not NoAction, Selected or CompileOnly are checked. Otherwise the objects to load are
 * scanned for an F-compliant UDT that lies on a plus PLC or in SD card scope.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.LoadService;
using Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class FailsafePlusUdtDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Used to view core objects as IUdt so their failsafe compliance can be read.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FailsafePlusUdtDownloadBuilder(IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic,
            IFailsafeObjectFactory failsafeObjectFactory)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            if (failsafeObjectFactory == null)
            {
                // The null guard makes a missing factory fail at construction instead of during
                // the UDT checks.
                throw new System.ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
            ILoadServiceData loadServiceData)
        {
            // An empty object list declines the load. The relation override returns false, so the
            // count and CanHandleObjectsToLoad decide.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 ||
                HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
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
            return LoadServiceBlFactory.CreateFailsafePlusUdtDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            var iecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();
            // When the target is a plus PLC with a description, the description alone decides. A
            // false result there does not fall back to the object scan.
            if (iecplUtilitiesWrapper.IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget) &&
                loadServiceData.FailsafeLoadDescription.PlusDownloadDescription != null)
            {
                return HasFUdtItemToLoad(loadServiceData.FailsafeLoadDescription.PlusDownloadDescription);
            }

            // This scan is reached for non-plus targets or when no description exists. Each object
            // must be an F-compliant UDT and must itself pass the plus PLC or SD card scope check.
            return loadServiceData.FLoadData.ObjectsToLoad.Any(
                loadableObject => IsFCompliantUdt(loadableObject) &&
                                  (iecplUtilitiesWrapper.IsPlusPLC(loadableObject) ||
                                   iecplUtilitiesWrapper.IsScopeSDCard(loadableObject)));
        }

        /// <summary>
        /// Reports no conflict with existing handlers, so this builder never declines because of
        /// them.
        /// </summary>
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
            ICoreObject offlineDevice)
        {
            return false;
        }

        private bool HasFUdtItemToLoad(IPlusDownloadDescription plusDownloadDescription)
        {
            foreach (var downloadItem in plusDownloadDescription.LoadItems)
            {
                // NoAction, Selected and CompileOnly items are ignored, whatever their offline
                // object is.
                if (downloadItem.Action != PlusDownloadAction.NoAction &&
                    downloadItem.Action != PlusDownloadAction.Selected &&
                    downloadItem.Action != PlusDownloadAction.CompileOnly)
                {
                    var offlineCoreObject = plusDownloadDescription.GetOfflineItem(downloadItem.Id);
                    // Items without an offline object are skipped, and the first F-compliant UDT
                    // ends the search with true.
                    if (offlineCoreObject != null && IsFCompliantUdt(offlineCoreObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsFCompliantUdt(ICoreObject coreObject)
        {
            // An object the factory cannot view as IUdt counts as not compliant. The udt value is
            // read only after TryCreate succeeds.
            return m_FailsafeObjectFactory.TryCreate<IUdt>(coreObject, out var udt) && udt.IsFailsafeCompliant;
        }
    }
}
