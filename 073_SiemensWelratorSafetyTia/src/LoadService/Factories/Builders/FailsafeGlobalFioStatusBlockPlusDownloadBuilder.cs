/*
 * Creates the download handler for global F-I/O status blocks on plus PLCs. CanBuildLoadHandler
 * rejects an empty load and then defers to CanHandleObjectsToLoad. CreateHandler obtains the plus
 * global FIO status block download from the base class's factory. A load qualifies only when the
 * target is a plus PLC with an F-CPU and consistent upload enabled, and the plus download
 * description has a changed item whose offline object is such a block.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.LoadService;
using Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class FailsafeGlobalFioStatusBlockPlusDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Used only to test whether a core object can be viewed as a global F-I/O status block.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FailsafeGlobalFioStatusBlockPlusDownloadBuilder(IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic,
            IFailsafeObjectFactory failsafeObjectFactory)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            if (failsafeObjectFactory == null)
            {
                // The base constructor has already run, but a null factory still stops
                // construction here.
                throw new System.ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
            ILoadServiceData loadServiceData)
        {
            // With no objects to load the builder declines at once. The relation check in this
            // class returns false, so it never blocks the load.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 ||
                HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            return CanHandleObjectsToLoad(loadServiceData);
        }

        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateFailsafePlusGlobalFioStatusBlockDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Any one of these target conditions failing rejects the load before the download
            // description is read.
            if (!IecplUtilitiesWrapper.GetInstance().IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget) ||
                !loadServiceData.LoadServiceOfflineTargetData.HasFCpu || !loadServiceData.LoadServiceOfflineTargetData.ConsistentUploadEnabled)
            {
                return false;
            }

            // Items are chosen by compare state, not by download action. For example, an item
            // whose CompareState is Equal is skipped even when its offline object is a status
            // block. An item with no offline object is skipped before the type test.
            return loadServiceData.FailsafeLoadDescription.PlusDownloadDescription != null &&
                   loadServiceData.FailsafeLoadDescription.PlusDownloadDescription.LoadItems.Any(
                       a => a.CompareState != Welrator.PlcLanguages.BlockLogic.PlusDownloadCompareState.Equal &&
                            loadServiceData.FailsafeLoadDescription.PlusDownloadDescription.GetOfflineItem(a.Id) != null &&
                            IsGlobalFioStatusBlock(loadServiceData.FailsafeLoadDescription.PlusDownloadDescription.GetOfflineItem(a.Id)));
        }

        /// <summary>
        /// No conflict with existing handlers is reported, so this builder can be added next to any
        /// of them.
        /// </summary>
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
            ICoreObject offlineDevice)
        {
            return false;
        }
        
        private bool IsGlobalFioStatusBlock(ICoreObject coreObject)
        {
            // The created view is discarded; only whether the factory can build it matters.
            return m_FailsafeObjectFactory.TryCreate<IGlobalFIOStatusBlock>(coreObject, out _);
        }
    }
}
