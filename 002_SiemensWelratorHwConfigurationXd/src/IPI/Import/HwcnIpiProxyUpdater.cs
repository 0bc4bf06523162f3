/*
 * Checks and applies an update of an existing IPI proxy from a new target. GetUpdateCompatibility
 * sorts the target by kind: an IPI file object, a TIA project object, or a classic station of one
 * of two known runtime types. It asks HwcnUpdateValidator for the rating, and any other target is
 * rated incompatible. UpdateTo follows the same steps as initialization but calls each handler's
 * UpdateModuleAttributes, so existing submodules are updated rather than always created, with the
 * bus-address choice passed through.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.IPI.File.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// Default implementation of <see cref="IHwcnIpiProxyUpdater"/>
    /// </summary>
    internal class HwcnIpiProxyUpdater : IHwcnIpiProxyUpdater
    {
        private readonly ICoreObject m_TargetProxy;
        private readonly IIpiUtilityFacade m_IpiUtilityFacade;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="targetProxy">HWCn core object variant of the used <see cref="IpiHwcnProxyDevice"/>/<see cref="IpiHwcnProxyCPDevice"/></param>
        /// <param name="ipiUtilityFacade">Provider for abstracton of HWCn ipi proxy direct interaction thru core/config API</param>
        internal HwcnIpiProxyUpdater(ICoreObject targetProxy, IIpiUtilityFacade ipiUtilityFacade)
        {
            // Unlike the initializer, the updater requires a proxy at construction.
            if (targetProxy == null)
                throw new ArgumentNullException("targetProxy");

            m_TargetProxy = targetProxy;
            m_IpiUtilityFacade = ipiUtilityFacade;
        }

        UpdateCompatibility IHwcnIpiProxyUpdater.GetUpdateCompatibility(IBrowsable newTarget, out MultiLanguageString compatibilityDescription)
        {
            if(newTarget ==  null)
                throw new ArgumentNullException("newTarget");
            
            ICoreObject remoteTarget = newTarget as ICoreObject;
            // Starts as Incompatible, so any target not matched below keeps that rating.
            UpdateCompatibility compatibility = UpdateCompatibility.Incompatible;
            HwcnUpdateValidator hwcnUpdateValidator = new HwcnUpdateValidator();

            if (remoteTarget != null)
            {
                // File-based targets are checked before TIA project targets; a core object of
                // neither type stays incompatible.
                if (remoteTarget.IsTypeOf(typeof(Siemens.Automation.DomainModel.TargetData).FullName))
                {
                    compatibility = hwcnUpdateValidator.GetIpiFileUpdateCompatibility(m_TargetProxy, remoteTarget);
                }
                else if (remoteTarget.IsTypeOf(ConfigControllerTargetData.FullName))
                {
                    compatibility = hwcnUpdateValidator.GetTiaProjectUpdateCompatibility(m_TargetProxy, remoteTarget);
                }
            }
            else
            {
                // For non-core targets the services are looked up through the proxy's working
                // context, which may be missing; GetCompatibility then passes null classic data to
                // the validator.
                var ipiWorkingContextProvider = m_TargetProxy.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                IWorkingContext ipiWorkingContext = ipiWorkingContextProvider?.WorkingContext;

                // Matching is on the exact runtime type name, so derived or renamed types fall
                // through as incompatible.
                switch (newTarget.GetType().FullName)
                {
                    case "Siemens.Simatic.Hmi.IPI.S7Classic.Station":
                        compatibility = GetCompatibility(newTarget, ipiWorkingContext, hwcnUpdateValidator, "Siemens.Simatic.Hmi.IPI.S7Classic.S7ClassicService");
                        break;
                    case "Siemens.MC.Simotion.IPISimotion.Device":
                        compatibility = GetCompatibility(newTarget, ipiWorkingContext, hwcnUpdateValidator, "Siemens.MC.Simotion.IPISimotion.ClassicService");
                        break;
                }
            }

            compatibilityDescription = GetCompatibilityDescription(compatibility);
            return compatibility;
        }

        /// <summary>
        /// Gets the classic-station service registered under the given name, asks it for node data
        /// of the target and ignores its out value. Any missing link in that chain yields null data
        /// for the validator.
        /// </summary>
        private UpdateCompatibility GetCompatibility(IBrowsable newTarget, IWorkingContext ipiWorkingContext, HwcnUpdateValidator updateValidator, string s7ClassicType)
        {
            IPlatformServiceContainer classicStationservices = (IPlatformServiceContainer)ipiWorkingContext;
            var ipiUpdateClassicStation = classicStationservices?.GetService(s7ClassicType) as IIpiUpdateClassicStation;
            IEnumerable<IIpiHwcnNodeAttributes> classicData = ipiUpdateClassicStation?.ProvideClassicData(newTarget, out _);
            return updateValidator.GetClassicProjectUpdateCompatibility(m_TargetProxy, classicData);
        }
        void IHwcnIpiProxyUpdater.UpdateTo(IBrowsable newTarget, bool updateBusAddress)
        {
            if(newTarget == null)
                throw new ArgumentNullException("newTarget");
            
            ICoreObject remoteTarget = newTarget as ICoreObject;
            IConfigObject remoteConfig = remoteTarget.GetConfigObject();
            IConfigObject targetProxy = m_TargetProxy.GetConfigObject();
            // As in initialization, one attribute snapshot drives both the factory and every
            // handler.
            IDictionary<string, IDictionary<string, object>> remoteModuleAttributes = m_IpiUtilityFacade.GetModuleAttributes(remoteTarget);
            IHwcnIpiProxyImportSupporter hwcnIpiProxyImportSupporter = new HwcnIpiProxyImportSupporter(m_IpiUtilityFacade, new ImportHardwareModuleFactory(remoteModuleAttributes));

            IEnumerable<IHardwareModule> hardwareModules = hwcnIpiProxyImportSupporter.GetHardwareModuleHandlers(remoteConfig, targetProxy);

            foreach (IHardwareModule module in hardwareModules)
            {
                module.UpdateModuleAttributes(remoteModuleAttributes, updateBusAddress);
            }
            // Proxy-level attributes are refreshed only after all module handlers have updated.
            hwcnIpiProxyImportSupporter.SetTargetAttributesFromRemoteTarget(remoteConfig, targetProxy);
        }

        /// <summary>
        /// Maps each of the three ratings to its resource text; any other value gets an empty
        /// description.
        /// </summary>
        private MultiLanguageString GetCompatibilityDescription(UpdateCompatibility compatibility)
        {
            switch (compatibility)
            {
                case UpdateCompatibility.FullCompatible:
                    return new MultiLanguageString("c_FullCompatibleText", typeof(IpiResource));
                case UpdateCompatibility.Compatible:
                    return new MultiLanguageString("c_CompatibleText", typeof(IpiResource));
                case UpdateCompatibility.Incompatible:
                    return new MultiLanguageString("c_IncompatibleText", typeof(IpiResource));
                default:
                    return new MultiLanguageString(string.Empty);
            }
        }
    }
}
