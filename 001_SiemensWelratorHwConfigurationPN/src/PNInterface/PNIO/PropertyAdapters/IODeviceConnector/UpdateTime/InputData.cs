/*
 * Gives handlers and adapters access to the IO device connector and to objects reached from it.
 * The connector is stored at construction. Its config object, its parent (used as the interface
 * submodule) and that parent's config object are each resolved on first access and then cached.
 * The sync domain, its ACF and the controller's config are looked up again on every call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class InputData : IInputData
    {
        private readonly Lazy<IConfigObject> m_IODeviceConnectorConfig;
        private readonly Lazy<ICoreObject> m_InterfaceSubmodule;
        private readonly Lazy<IConfigObject> m_InterfaceSubmoduleConfig;

        public ICoreObject IODeviceConnector { get; }

        public IConfigObject IODeviceConnectorConfig => m_IODeviceConnectorConfig.Value;

        public ICoreObject InterfaceSubmodule => m_InterfaceSubmodule.Value;

        public IConfigObject InterfaceSubmoduleConfig => m_InterfaceSubmoduleConfig.Value;

        public ICoreObject GetSyncDomain()
        {
            var subnetwork = NavigationUtilities.GetSyncDomainOfInterface(InterfaceSubmodule.LoadHwcnBasicsFacadeDlc(), InterfaceSubmodule);

            return subnetwork;
        }

        public IAcfSyncDomain GetAcfSyncDomain()
        {
            var syncDomain = GetSyncDomain();
            // A null sync domain yields null here, and the as-cast below also returns null when
            // the ACF found is not an IAcfSyncDomain.
            var acf = syncDomain?.GetConfigObject().AcfManager.GetAcfByName("AcfSyncDomain");

            return acf as IAcfSyncDomain;
        }

        public IConfigObject GetControllerInterfaceSubmoduleConfig()
        {
            var basicsFacade = InterfaceSubmodule.LoadHwcnBasicsFacadeDlc();
            var controller = NavigationUtilities.GetControllerOfDevice(InterfaceSubmodule, basicsFacade);

            if (controller == null)
            {
                return null;
            }

            return controller.GetConfigObject();
        }

        public InputData(ICoreObject ioDevice_Profinet)
        {
            IODeviceConnector = ioDevice_Profinet ?? throw new ArgumentNullException(nameof(ioDevice_Profinet));

            m_IODeviceConnectorConfig = new Lazy<IConfigObject>(() => IODeviceConnector.GetConfigObject());
            m_InterfaceSubmodule = new Lazy<ICoreObject>(() => IODeviceConnector.GetParent());
            // This lazy value reads InterfaceSubmodule, so the parent lookup also runs the first
            // time the submodule's config is requested.
            m_InterfaceSubmoduleConfig = new Lazy<IConfigObject>(() => InterfaceSubmodule.GetConfigObject());
        }
    }
}
