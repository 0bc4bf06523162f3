/*
 * Gives lazy access to the connect-to-master-system aspect of one IO device connector. The
 * connector is stored at construction and passed to the aspect the first time the getter runs.
 * That instance is kept and returned on every later read.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    /// <summary>
    /// Holds the aspects for one IO device connector and creates each one on first access.
    /// </summary>
    internal class IODeviceBLAspectContainer : IIODeviceBLAspectContainer
    {
        private readonly ICoreObject m_IoDeviceConnector;
        private IIODeviceConnectToMastersystemBLAspect m_ConnectToMastersystemBLAspect;

        public IODeviceBLAspectContainer(ICoreObject ioDeviceConnector)
        {
            m_IoDeviceConnector = ioDeviceConnector;
        }

        public IIODeviceConnectToMastersystemBLAspect ConnectToMastersystemBLAspect
        {
            // The aspect is built only while the field is still null.
            get { return m_ConnectToMastersystemBLAspect ?? (m_ConnectToMastersystemBLAspect = new IODeviceConnectToMastersystemBLAspect(m_IoDeviceConnector)); }
        }
    }
}
