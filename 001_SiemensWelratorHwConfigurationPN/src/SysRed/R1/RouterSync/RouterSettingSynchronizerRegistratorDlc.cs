/*
 * Exposes the router-setting registrator as a DLC service. Register and unregister calls are
 * null-checked and then forwarded to an inner RouterSettingSynchronizerRegistrator. That inner
 * object is built on first use from the node extension container service and the redundancy-level
 * validator, both loaded by id through the working context's DlcManager, and it is reused
 * afterwards. Clone creates a new, unbuilt instance attached to the given working context, so its
 * inner registrator is later built from that context's services.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class RouterSettingSynchronizerRegistratorDlc : DlcBase,
                                                             IRouterSettingsExtensionRegistrator
    {
        /// <summary>
        /// Within this class, this id appears only in the error message thrown by Clone.
        /// </summary>
        internal const string s_DlcId = "Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync" +
                                        ".RouterSettingSynchronizerRegistratorDlc";

        private IRouterSettingsExtensionRegistrator m_registratorInternal;
        /// <summary>
        /// Loaded again on every read. The `as` cast yields null for a service of another type, and
        /// the inner registrator's constructor then rejects that null with ArgumentNullException.
        /// </summary>
        private INodeIEExtensionContainerService ContainerService =>
            WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet" +
                                           ".NodeIEExtensions.NodeIEExtensionContainerServiceDlc") as INodeIEExtensionContainerService;

        private ISystemRedundancyLevelValidator RedundancyLevelValidator =>
            WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SystemRedundancyLevelValidator") as ISystemRedundancyLevelValidator;

        private IRouterSettingsExtensionRegistrator ExtensionRegistrator
        {
            get
            {
                // Built on first access, so both services are loaded only when the first register
                // or unregister call arrives; later calls reuse the same instance.
                return m_registratorInternal ?? (m_registratorInternal = new RouterSettingSynchronizerRegistrator(
                                                                            ContainerService,
                                                                            RedundancyLevelValidator));
            }
        }

        public void RegisterExtensions(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            ExtensionRegistrator.RegisterExtensions(interfaceSubmodule);
        }

        public void UnregisterExtensions(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            ExtensionRegistrator.UnregisterExtensions(interfaceSubmodule);
        }

        /// <inheritdoc />
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException(nameof (workingContext));
            RouterSettingSynchronizerRegistratorDlc synchronizerRegistratorDlc = new RouterSettingSynchronizerRegistratorDlc();
            // A failed Attach is turned into a DlcManagerException that names this service's id.
            if (!((IDlc) synchronizerRegistratorDlc).Attach(workingContext))
                throw new DlcManagerException("Could not load the Dlc while cloning: " + s_DlcId + ".");
            return (IDlc) synchronizerRegistratorDlc;
        }
    }
}
