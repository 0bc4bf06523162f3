/*
 * Decides whether a fast-commissioning hardware download of failsafe objects gets its own handler,
 * and if so asks the shared load-service factory to build it. CanBuildLoadHandler is the gate: it
 * checks the fast-commissioning flag on the offline target data first and only then the load type.
 * CreateHandler is meant to be called after a positive answer. The constructor passes the
 * classifier, factory and block logic to the base class, which holds them.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interfaces;

    class FastCommissioningPlusSafetyHwDownloadBuilder : Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders.DownloadBuilderBase
    {
        #region Constructors
        public FastCommissioningPlusSafetyHwDownloadBuilder(IClassifier classifier,
                                                            ILoadServiceBLFactory downloadServiceBlFactory,
                                                            IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
        }
        #endregion

        #region Methods        
        /// <summary>
        /// Never looks at the existing handlers, so the answer depends only on the flag and the
        /// load type. For example, an active flag with load type FAILSAFEOBJECTS_HW gives true,
        /// while the same load type with the flag off gives false.
        /// </summary>
        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            if (loadServiceData.LoadServiceOfflineTargetData.IsFastCommissioningActive)
            {
                if (CanHandleObjectsToLoad(loadServiceData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the handler through the factory handed to the base constructor; no checks are
        /// repeated here.
        /// </summary>
        public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
        {
            return LoadServiceBlFactory.CreateFailsafePlusSafetyHwDownload(loadServiceData);
        }

        /// <summary>
        /// Determines whether the <see cref="FastCommissioningPlusSafetyHwDownloadBuilder"/> can handle the objects to load.
        /// </summary>
        /// <param name="loadServiceData">The load service data to be evaluated.</param>
        /// <returns><c>true</c> if this instance can handle the objects to download; otherwise, <c>false</c>.</returns>
        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            // Needs an exact match on the load type, and the objects themselves are not examined.
            return loadServiceData.FLoadData.LoadData.LoadType.Equals("FAILSAFEOBJECTS_HW");
        }

        /// <summary>
        /// Reports no conflict with any registered handler for any device.
        /// </summary>
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
                                                                             ICoreObject offlineDevice)
        {
            return false;
        }
        #endregion
    }
}
