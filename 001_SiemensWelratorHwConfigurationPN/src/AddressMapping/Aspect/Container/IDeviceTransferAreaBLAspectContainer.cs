/*
 * Groups the IDevice transfer-area business-logic aspects behind one object built for a single
 * interface submodule. Each aspect property creates its instance on the first read and returns
 * that same instance afterwards, so all callers share one object per container. The creation
 * aspect receives both the interface submodule and the container itself, so it can reach the two
 * utility aspects through the same lazy properties.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container
{
    internal class IDeviceTransferAreaBLAspectContainer : IIDeviceTransferAreaBLAspectContainer
    {
        #region Private members

        /// <summary>
        /// Interface submodule passed to the creation aspect; it is set once, in the constructor.
        /// </summary>
        private readonly ICoreObject s_InterfaceSubmodule;

        private ICreateIDeviceTransferAreaBLAspect m_CreateTransferAreaBLAspect;
        private IIDeviceTransferAreaCreationUtilsBLAspect m_IDeviceTransferAreaCreationUtilsBLAspect;
        private IIDeviceVirutalPnSubmoduleUtilsBLAspect m_IDeviceVirutalPnSubmoduleUtilsBLAspect;
        #endregion
        public IDeviceTransferAreaBLAspectContainer(ICoreObject interfaceSubmodule)
        {
            s_InterfaceSubmodule = interfaceSubmodule;
        }
        #region Aspects
        public ICreateIDeviceTransferAreaBLAspect CreateTransferAreaBLAspect
        {
            // Passing this container lets the creation aspect get the utility aspects from it
            // rather than build its own.
            get { return m_CreateTransferAreaBLAspect ?? (m_CreateTransferAreaBLAspect = new CreateIDeviceTransferAreaBLAspect(s_InterfaceSubmodule, this)); }
        }

        public IIDeviceTransferAreaCreationUtilsBLAspect IDeviceTransferAreaCreationUtilsBLAspect
        {
            get { return m_IDeviceTransferAreaCreationUtilsBLAspect ?? (m_IDeviceTransferAreaCreationUtilsBLAspect = new IDeviceTransferAreaCreationUtilsBLAspect()); }
        }

        public IIDeviceVirutalPnSubmoduleUtilsBLAspect IDeviceVirutalPnSubmoduleUtilsBLAspect
        {
            get { return m_IDeviceVirutalPnSubmoduleUtilsBLAspect ?? (m_IDeviceVirutalPnSubmoduleUtilsBLAspect = new IDeviceVirutalPnSubmoduleUtilsBLAspect()); }
        }
        #endregion
    }
}
