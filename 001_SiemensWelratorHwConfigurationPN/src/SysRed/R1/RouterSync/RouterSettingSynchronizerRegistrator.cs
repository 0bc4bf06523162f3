/*
 * Hooks router-setting synchronization into the node extension container for interface submodules
 * whose parent has the PnIoRedundantIMSupported attribute set. Registering adds this object as a
 * factory for attribute-changed extensions on IPDefaultRouterIODSync and for consistency-check
 * extensions, both keyed by submodule id; unregistering removes the same two entries. The
 * container can then call the Create methods, each of which builds a fresh extension over a new
 * R1TargetNodeQuery wired to a new navigator, the shared validator and a new node-carrier query.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class RouterSettingSynchronizerRegistrator : IRouterSettingsExtensionRegistrator,
                                                          INodeIEAttributeChangedExtensionFactory,
                                                          INodeIEConsistencyCheckExtensionFactory
    {
        /// <summary>
        /// Serves as the key for the attribute-changed registration. It matches the INodeIE
        /// property that both extensions compare and copy.
        /// </summary>
        private const string s_IPDefaultRouterIODSync = "IPDefaultRouterIODSync";

        private readonly INodeIEExtensionContainerService m_ContainerService;
        private readonly ISystemRedundancyLevelValidator  m_RedundancyLevelValidator;

        internal RouterSettingSynchronizerRegistrator(INodeIEExtensionContainerService containerService, ISystemRedundancyLevelValidator redundancyLevelValidator)
        {
            m_ContainerService       = containerService       ?? throw new ArgumentNullException(nameof(containerService));
            m_RedundancyLevelValidator = redundancyLevelValidator ?? throw new ArgumentNullException(nameof(redundancyLevelValidator));
        }

        public void RegisterExtensions(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // A submodule whose parent lacks the capability gets no extensions at all, so its
            // nodes are neither synchronized nor checked.
            if (IsR1Capable(interfaceSubmodule) == false)
            {
                return;
            }

            m_ContainerService.RegisterAttributeChangedINodeIEExtensionFactory(s_IPDefaultRouterIODSync, interfaceSubmodule.Id, this);
            m_ContainerService.RegisterConsistencyCheckINodeIEExtensionFactory(interfaceSubmodule.Id, this);
        }

        public void UnregisterExtensions(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // Uses the same test as registration so that exactly the entries added there are
            // removed here.
            if (IsR1Capable(interfaceSubmodule) == false)
            {
                return;
            }

            m_ContainerService.UnregisterAttributeChangedINodeIEExtensionFactory(s_IPDefaultRouterIODSync, interfaceSubmodule.Id);
            m_ContainerService.UnregisterConsistencyCheckINodeIEExtensionFactory(interfaceSubmodule.Id);
        }

        /// <summary>
        /// Each call returns a new extension with its own query chain; only the validator instance
        /// is shared between them.
        /// </summary>
        public INodeIEConsistencyCheckExtension CreateConsistencyCheckExtension()
        {
            return new RouterSettingsConsistencyCheckExtension(new R1TargetNodeQuery(
                                                               new RedundantNavigator(),
                                                               m_RedundancyLevelValidator,
                                                               new NodeCarrierIEQuery()));
        }

        public INodeIEAttributeChangedExtension CreateAttributeChangedExtension()
        {
            return new RouterSettingsSynchronizerExtension(new R1TargetNodeQuery(
                                                           new RedundantNavigator(),
                                                           m_RedundancyLevelValidator,
                                                           new NodeCarrierIEQuery()));
        }

        /// <summary>
        /// A submodule without a parent counts as not capable. Otherwise the boolean attribute is
        /// read from the parent's config object, with false passed as the fallback value.
        /// </summary>
        private bool IsR1Capable(ICoreObject interfaceSubmodule)
        {
            var headmodule = interfaceSubmodule.GetParent();
            if (headmodule == null)
            {
                return false;
            }

            const string IOMaintenanceSupported = "PnIoRedundantIMSupported";
            return Utility.GetAttribute<bool>(headmodule.GetConfigObject(), IOMaintenanceSupported, false);
        }

    } // class RouterSettingSynchronizerRegistrator
} // namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
