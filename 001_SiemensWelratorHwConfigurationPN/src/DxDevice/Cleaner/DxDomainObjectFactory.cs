/*
 * Creates the cleaner's domain objects from core objects. The factory passes itself and its helper
 * into the interface, virtual device and virtual module wrappers, so those wrappers can build
 * their own child wrappers through the same factory. The direct-data-exchange and virtual
 * submodule wrappers receive only the core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.Factory;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal class DxDomainObjectFactory : IDxDomainObjectFactory
    {
        private readonly IPnDxUtilityHelper m_HelperInstance;

        /// <summary>
        /// Null is rejected once here, so the helper handed to the interface, device and module
        /// wrappers is never null.
        /// </summary>
        public DxDomainObjectFactory(IPnDxUtilityHelper pnDxUtilityHelper)
        {
            if (pnDxUtilityHelper == null)
            {
                throw new ArgumentNullException("pnDxUtilityHelper");
            }
            m_HelperInstance = pnDxUtilityHelper;
        }

        /// <summary>
        /// There is no null check here, because DirectDataExchangeDomainObject's constructor throws
        /// ArgumentNullException for a null core object.
        /// </summary>
        public IDirectDataExchangeDomainObject CreateDirectDataExchange(ICoreObject directDataExchange)
        {
            return new DirectDataExchangeDomainObject(directDataExchange);
        }

        public IDxInterfaceSubmoduleDomainObject CreateInterfaceSubmodule(ICoreObject interfaceSubmodule)
        {
            return new DxInterfaceSubmoduleDomainObject(interfaceSubmodule, this, m_HelperInstance);
        }

        public IDxVirtualDeviceDomainObject CreateVirtualDevice(ICoreObject virtualDevice)
        {
            return new DxVirtualDeviceDomainObject(virtualDevice, this, m_HelperInstance);
        }

        public IDxVirtualModuleDomainObject CreateVirtualModule(ICoreObject virtualModule)
        {
            return new DxVirtualModuleDomainObject(virtualModule, this, m_HelperInstance);
        }

        public IDxVirtualSubmoduleDomainObject CreateVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            return new DxVirtualSubmoduleDomainObject(virtualSubmodule);
        }
    }
}
