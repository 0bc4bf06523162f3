/*
 * Represents an IO device interface submodule and resolves, on first use, the controller it is
 * attached to and the connector to that controller's IO system. The lookup is lazy: the first
 * controller interface from GetControllerInterfacesOfDeviceInterface is found once, and both the
 * controller wrapper and the connector are built from it. PnIoMaxSwitchOverTime, by contrast, is
 * read from the device interface's config on every access.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;
    using System.Linq;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    internal class IoDeviceInterface : IIoDeviceInterface
    {
        private const int s_DefaultValueOfPnIoMaxSwitchOverTime = 30;

        #region members
        private readonly ICoreObject m_DeviceInterface;
        /// <summary>
        /// Both later lazies share this one, so the controller interface lookup runs at most once
        /// per instance.
        /// </summary>
        private readonly Lazy<ICoreObject> m_FirstAttachedControllerInterface;

        private readonly Lazy<IFirstAttachedController> m_FirstAttachedController;
        private readonly Lazy<IIoDeviceConnector> m_IoDeviceConnector;
        private readonly int? m_StationNumber;
        #endregion members

        #region properties
        public int PnIoMaxSwitchOverTime
        {
            get
            {
                return GetPnIoMaxSwitchOverTime();
            }
        }

        public IFirstAttachedController FirstAttachedController
        {
            get
            {
                return m_FirstAttachedController.Value;
            }
        }

        public IIoDeviceConnector IoDeviceConnector
        {
            get
            {
                return m_IoDeviceConnector.Value;
            }
        }
        #endregion //properties

        #region methods
        public IoDeviceInterface(ICoreObject deviceInterface, int? stationNumber = null)
        {
            m_DeviceInterface = deviceInterface ?? throw new ArgumentNullException(nameof(deviceInterface));

            // Only interface submodules are accepted; anything else throws ArgumentException.
            if (!DeviceItemType.IsInterfaceSubmodule(deviceInterface))
            {
                throw new ArgumentException($"{nameof(deviceInterface)} is not an InterfaceSubmodule");
            }

            // A Lazy<T> created this way caches an exception thrown by its factory. A failed
            // lookup, such as First() on an empty controller list, therefore throws again on every
            // later access.
            m_FirstAttachedControllerInterface = new Lazy<ICoreObject>(() =>
            {
                return GetFirstAttachedControllerInterface();
            });

            m_FirstAttachedController = new Lazy<IFirstAttachedController>(() =>
            {
                return GetFirstAttachedController();
            });

            m_IoDeviceConnector = new Lazy<IIoDeviceConnector>(() =>
            {
                return GetIoDeviceConnector();
            });

            // This field is assigned after the lazies are created, which works because their
            // factories read it only when they are first evaluated.
            m_StationNumber = stationNumber;
        }

        private IFirstAttachedController GetFirstAttachedController()
        {
            // The controller is the parent of the controller interface, and
            // FirstAttachedController throws if that parent is not a CPU.
            return new FirstAttachedController(m_FirstAttachedControllerInterface.Value.GetParent());
        }

        private IIoDeviceConnector GetIoDeviceConnector()
        {
            var ioSystem = m_FirstAttachedControllerInterface.Value.GetIOSystemFromIOContollerInterfaceSubmodule();
            if (ioSystem == null)
            {
                // With no IO system, the connector reports a zero update time and watchdog factor
                // instead of failing.
                return new NullIoDeviceConnector();
            }

            var ioDevice = m_DeviceInterface.GetIODevice(ioSystem);
            return new IoDeviceConnector(ioDevice, m_StationNumber);
        }
        private ICoreObject GetFirstAttachedControllerInterface()
        {
            return m_DeviceInterface.GetControllerInterfacesOfDeviceInterface().First();
        }

        private int GetPnIoMaxSwitchOverTime()
        {
            return Utility.GetAttribute<int>(m_DeviceInterface.GetConfigObject(), "PnIoMaxSwitchOverTime", s_DefaultValueOfPnIoMaxSwitchOverTime);
        }
        #endregion //methods
    }
}
