/*
 * Fills a freshly created IPI proxy from a remote target. It reads the remote module attributes
 * once and uses them both to build the handler factory and to feed every handler's
 * IntializeModuleAttributes. After all module handlers have run, it writes the proxy's source,
 * comment and timestamp attributes. A null remote target makes the call do nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// The default implementation of <see cref="IHwcnIpiProxyIntializer"/>
    /// </summary>
    internal class HwcnIpiProxyIntializer : IHwcnIpiProxyIntializer
    {
        /// <summary>
        /// May be null; InitializeFrom then passes a null proxy on, which the import supporter
        /// rejects.
        /// </summary>
        private readonly ICoreObject m_TargetProxy;
        private readonly IIpiUtilityFacade m_IpiUtilityFacade;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="targetProxy">HWCn core object variant of the used <see cref="IpiHwcnProxyDevice"/>/<see cref="IpiHwcnProxyCPDevice"/></param>
        /// <param name="ipiUtilityFacade">Provider for abstracton of HWCn ipi proxy direct interaction thru core/config API</param>
        internal HwcnIpiProxyIntializer(ICoreObject targetProxy, IIpiUtilityFacade ipiUtilityFacade)
        {
            m_TargetProxy = targetProxy;
            m_IpiUtilityFacade = ipiUtilityFacade;
        }

        void IHwcnIpiProxyIntializer.InitializeFrom(ICoreObject remoteTarget)
        {
            if(remoteTarget == null) 
                return;

            IConfigObject remoteConfigObject = remoteTarget.GetConfigObject();
            IConfigObject targetProxy = m_TargetProxy?.GetConfigObject();
            // Read once, this dictionary both drives the factory and supplies every handler's
            // data.
            IDictionary<string, IDictionary<string, object>> remoteModuleAttributes = m_IpiUtilityFacade.GetModuleAttributes(remoteTarget);
            IHwcnIpiProxyImportSupporter hwcnIpiProxyImportSupporter = new HwcnIpiProxyImportSupporter(m_IpiUtilityFacade, new ImportHardwareModuleFactory(remoteModuleAttributes));

            foreach (IHardwareModule moduleHandler in hwcnIpiProxyImportSupporter.GetHardwareModuleHandlers(remoteConfigObject, targetProxy))
            {
                moduleHandler.IntializeModuleAttributes(remoteModuleAttributes);
            }
            // Runs only after all module handlers have finished.
            hwcnIpiProxyImportSupporter.SetTargetAttributesFromRemoteTarget(remoteConfigObject, targetProxy);
        }
    }
}
