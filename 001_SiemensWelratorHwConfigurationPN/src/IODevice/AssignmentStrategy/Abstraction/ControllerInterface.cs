/*
 * Represents a controller's interface submodule in the assignment strategy. It hands a device
 * connector to the controller's own connector and answers redundancy questions through the
 * IR1MrpNavigation inherited from RedundantPartnerInterface. AssignDevice asks the connector
 * navigator for the controller connector and lets the device connector drive the assignment. The
 * redundancy properties are recomputed on every read rather than cached.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    internal class ControllerInterface : RedundantPartnerInterface, IControllerInterface
    {
        private readonly IConnectorNavigator m_ConnectorNavigator;

        /// <summary>
        /// Checks the submodule's config object against the CP submodule type each time the
        /// property is read.
        /// </summary>
        public bool IsCp => DeviceItemType.IsCpSubModule(InterfaceSubmodule.GetConfigObject());

        public ControllerInterface(ICoreObject controllerInterface,IR1MrpNavigation navigation, IConnectorNavigator connectorNavigator) : base(controllerInterface, navigation)
        {
            m_ConnectorNavigator = connectorNavigator ?? throw new ArgumentNullException(nameof(connectorNavigator));
        }

        public bool HasRedundantPair => GetHasRedundantPair();

        public ObjectId Id => InterfaceSubmodule.Id;

        public bool IsRedundantPartner => GetIsRedundantPartner();

        public void AssignDevice(IIoDeviceConnector ioDeviceConnector)
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceConnector));
            }

            // When the controller has no connector the method returns silently, so a caller cannot
            // tell from this call alone whether an assignment took place.
            var ioControllerConnector = m_ConnectorNavigator.GetFirstIoControllerConnector(InterfaceSubmodule);

            if (ioControllerConnector == null)
            {
                return;
            }

            ioDeviceConnector.AssignTo(ioControllerConnector);
        }

        public bool IsRedundantpairOf(IControllerInterface otherControllerInterface)
        {
            if(otherControllerInterface == null)
            {
                throw new ArgumentNullException(nameof(otherControllerInterface));
            }

            // Compares by ObjectId against every redundant pair interface submodule of this
            // controller; a null list from the navigation means no pair, so the result is false.
            var redundantPairIf = Navigation.GetRedundantPairIfSubmodulesOfController(InterfaceSubmodule);

            if(redundantPairIf == null)
            {
                return false;
            }

            return redundantPairIf.Any(pi => pi.Id == otherControllerInterface.Id);
        }

        private bool GetIsRedundantPartner()
        {
            // An interface counts as a partner only if it has a redundant pair and is not on the
            // leading CPU, so the leading CPU's interface returns false even when paired.
            return !Navigation.IsLeadingCPU(InterfaceSubmodule) && HasRedundantPair;
        }

        private bool GetHasRedundantPair()
        {
            // Uses the singular navigation lookup, while IsRedundantpairOf uses the plural one
            // that returns a list.
            return Navigation.GetRedundantPairIfSubmoduleOfController(InterfaceSubmodule) != null;
        }
    }
}
