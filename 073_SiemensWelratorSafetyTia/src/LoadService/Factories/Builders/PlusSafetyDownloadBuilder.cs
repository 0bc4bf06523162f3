/*
 * Decides whether a load of failsafe objects to one device can be handled as a plus safety
 * download, and asks the factory to create one. CanBuildLoadHandler first rejects the request if
 * another handler for the same offline target is of a conflicting kind. It then accepts only when
 * the load type is "FAILSAFEOBJECTS" and the download determiner does not report a software-unit
 * download. CreateHandler does no checks of its own, so it relies on CanBuildLoadHandler having
 * returned true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.SafetyBase;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.IecPlcInterface;
using Siemens.Automation.DomainServices.Common;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    /// Builder to create a FailsafePlusSafetyDownload
    /// </summary>
    class PlusSafetyDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards. It keeps software-unit downloads
        /// out of this builder.
        /// </summary>
        private IDownloadDeterminer DownloadDeterminer { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PlusSafetyDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic, IDownloadDeterminer downloadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            // Failing here means CanHandleObjectsToLoad never dereferences a null determiner
            // later.
            if (downloadDeterminer == null) throw new ArgumentNullException("downloadDeterminer");
            DownloadDeterminer = downloadDeterminer;
        }

        /// <inheritdoc />
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            // The conflict check comes first: a conflicting handler for the same device vetoes
            // this builder whatever the load type.
            if (HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
            {
                return false;
            }

            if (CanHandleObjectsToLoad(loadServiceData))
                return true;

            return false;
        }

        /// <inheritdoc />
        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateFailsafePlusSafetyDownload(loadServiceData);
        }

        /// <inheritdoc />
        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Only an exact match of "FAILSAFEOBJECTS" qualifies; a load type such as "PLUSBLOCK"
            // is rejected.
            if (!loadServiceData.FLoadData.LoadData.LoadType.Equals("FAILSAFEOBJECTS"))
                return false;

            // Software-unit downloads are declined even when the load type matches; the
            // standard-to-failsafe software builder accepts them.
            if (DownloadDeterminer.IsSwUnitDownload(loadServiceData))
                return false;

            return true;
        }

        /// <inheritdoc />
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Only handlers whose offline target equals this device are considered, and the
            // dictionary keys are ignored. An UndefinedDownload blocks only when its load type is
            // "PLUSBLOCK"; with any other load type it does not.
            return existingLoadHandlers
                .Where(handler => handler.Value.LoadServiceData.LoadConnection.OfflineTarget.Equals(offlineDevice))
                .ToList()
                .Any(kvp => kvp.Value is StandardToFailsafePlusSoftwareDownload 
                            || kvp.Value is FailsafePlusUdtDownload 
                            || (kvp.Value is UndefinedDownload && kvp.Value.LoadServiceData.FLoadData.LoadData.LoadType.Equals("PLUSBLOCK")));
        }
    }
}
