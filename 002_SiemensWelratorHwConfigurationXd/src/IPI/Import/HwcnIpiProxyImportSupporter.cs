/*
 * Helps fill or update an IPI proxy from a remote target in two parts, and callers run them in
 * this order. GetHardwareModuleHandlers builds one module handler per CPU position and then one
 * per CP position. The counts come from module-count attributes read through the utility facade,
 * and each handler is made by the injected factory. SetTargetAttributesFromRemoteTarget then
 * writes the source label, comment and generation time onto the proxy, and onto its redundant
 * partner when one is linked. Both parts take the remote target and the proxy as config objects
 * and throw on null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// Default implementation of <see cref="IHwcnIpiProxyImportSupporter"/>
    /// </summary>
    internal class HwcnIpiProxyImportSupporter : IHwcnIpiProxyImportSupporter
    {
        /// <summary>
        /// Gives access to name, type name, comment, modified time and module counts of remote
        /// objects.
        /// </summary>
        private readonly IIpiUtilityFacade m_IpiUtilityFacade;
        /// <summary>
        /// Creates the handler for a given proxy, position number and handler type; it may return
        /// null for a position.
        /// </summary>
        private readonly IHardwareModuleFactory m_HardWareModuleFactory;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="ipiUtilityFacade">Provider for abstracton of HWCn ipi proxy direct interaction thru core/config API</param>
        /// <param name="hardWareModuleFactory">Export hw modul</param>
        internal HwcnIpiProxyImportSupporter(IIpiUtilityFacade ipiUtilityFacade, IHardwareModuleFactory hardWareModuleFactory)
        {
            if (ipiUtilityFacade == null)
            {
                throw new ArgumentNullException("ipiUtilityFacade");
            }
            if (hardWareModuleFactory == null)
            {
                throw new ArgumentNullException("hardWareModuleFactory");
            }

            m_IpiUtilityFacade = ipiUtilityFacade;
            m_HardWareModuleFactory = hardWareModuleFactory;
        }

        void IHwcnIpiProxyImportSupporter.SetTargetAttributesFromRemoteTarget(IConfigObject remoteTarget, IConfigObject targetProxy)
        {
            if (targetProxy == null)
            {
                throw new ArgumentNullException("targetProxy");
            }

            if (remoteTarget == null)
            {
                throw new ArgumentNullException("remoteTarget");
            }

            // The comment and modified time are taken from the parent of the remote target, not
            // from the remote target itself.
            IConfigObject parentRemoteObject = remoteTarget.ConfigObject.HwcnBasicsFacade.GetConfigObject(remoteTarget.ConfigObject.CoreObject.GetParent());

            //ProxySource attribute is already present for Proxy CP module
            string proxySource = GetProxyCpuName(targetProxy);

            if (string.IsNullOrEmpty(proxySource))
            {
                proxySource = m_IpiUtilityFacade.GetName(remoteTarget);
            }

            string proxyType = m_IpiUtilityFacade.GetInvariantTypeName(remoteTarget);
            // The label has the form name plus bracketed type, e.g. "Dev" and "TypeA" give "Dev
            // [TypeA]".
            string source = proxySource + " [" + proxyType + "]";
            CoreTextAttribute comment = m_IpiUtilityFacade.GetComment(parentRemoteObject);
            DateTime modifiedTime = m_IpiUtilityFacade.GetModifiedTime(parentRemoteObject);
            ////To get local timestamp instead of UTC time
            modifiedTime = modifiedTime.ToLocalTime();

            SetProxyInformation(targetProxy, source, comment, parentRemoteObject, modifiedTime);

            // A redundant partner gets its own label, built from the partner's current ProxySource
            // and the same type, with no fallback to the remote name.
            ICoreObject redundantPartner = targetProxy.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
            if (redundantPartner != null)
            {
                IConfigObject targetProxyCpu = redundantPartner.GetConfigObject();
                source = GetProxyCpuName(targetProxyCpu) + " [" + proxyType + "]";

                SetProxyInformation(redundantPartner.GetConfigObject(), source, comment, parentRemoteObject, modifiedTime);
            }
        }

        private string GetProxyCpuName(IConfigObject targetProxy)
        {
            // Returns an empty string when ProxySource cannot be read.
            return targetProxy.AttributeAccess.GetAnyAttribute<String>("ProxySource", new AttributeAccessCode(), String.Empty);
        }

        private void SetProxyInformation(IConfigObject targetProxy, string source, CoreTextAttribute comment, IConfigObject parentRemoteObject, DateTime modifiedTime)
        {
            targetProxy.AttributeAccess.SetAnyAttribute<String>("ProxySource", source);
            // Takes the comment text for the remote project's default language, or an empty string
            // when there is no comment.
            string targetComment = comment == null ? string.Empty : comment[parentRemoteObject.ConfigObject.CoreObject.Context.DefaultLanguage];
            targetProxy.AttributeAccess.SetAnyAttribute<String>("ProxyComment", targetComment);
            // The invariant culture keeps the stored timestamp format the same on every machine.
            targetProxy.AttributeAccess.SetAnyAttribute<String>("GeneratedOn", modifiedTime.ToString(CultureInfo.InvariantCulture));
        }

        IEnumerable<IHardwareModule> IHwcnIpiProxyImportSupporter.GetHardwareModuleHandlers(IConfigObject remoteTarget, IConfigObject targetProxy)
        {
            if (remoteTarget == null)
            {
                throw new ArgumentNullException("remoteTarget");
            }

            if (targetProxy == null)
            {
                throw new ArgumentNullException("targetProxy");
            }

            // CPU handlers always come before CP handlers in the returned list.
            List<IHardwareModule> hardwareModules = new List<IHardwareModule>();
            hardwareModules.AddRange(GetHandlersForIpiHandlerType(Enums.IpiHandlerType.Cpu, remoteTarget, targetProxy));
            hardwareModules.AddRange(GetHandlersForIpiHandlerType(Enums.IpiHandlerType.Cp, remoteTarget, targetProxy));
            return hardwareModules;
        }

        /// <summary>
        /// Asks the factory for one handler per position from 1 up to the module count inclusive,
        /// skipping null results. A count of 0 or less gives an empty list; a count of 2 asks for
        /// positions 1 and 2.
        /// </summary>
        private IList<IHardwareModule> GetHandlersForIpiHandlerType(Enums.IpiHandlerType handlerType, IConfigObject remoteTarget, IConfigObject targetProxy)
        {
            IList<IHardwareModule> handlers = new List<IHardwareModule>();
            int cpModuleCount = GetModuleCount(handlerType, remoteTarget);
            for (int positionNumber = 1; positionNumber <= cpModuleCount; positionNumber++)
            {
                IHardwareModule hardwareModule = m_HardWareModuleFactory.CreateHardwareModule(targetProxy, positionNumber, handlerType);
                if (hardwareModule != null)
                {
                    handlers.Add(hardwareModule);
                }
            }
            return handlers;
        }

        /// <summary>
        /// Reads "NumberOfCpus" or "NumberOfCpModules" from the remote target.
        /// </summary>
        private int GetModuleCount(Enums.IpiHandlerType handleType, IConfigObject remoteTarget)
        {
            bool isCpu = handleType == Enums.IpiHandlerType.Cpu;
            string attributeName = isCpu ? "NumberOfCpus" : "NumberOfCpModules";
            int moduleCount;

            if (m_IpiUtilityFacade.TryGetModuleCount(remoteTarget, attributeName, out moduleCount))
                return moduleCount;

            // When the count cannot be read, CPUs fall back to one module. CPs return whatever the
            // facade left in the out value.
            if(isCpu)
                moduleCount = 1;

            return moduleCount;
        }
    }
}
