/*
 * Wraps one interface submodule core object and creates or removes its PROFINET IO controller and
 * IO device connectors. Controller creation either adds a new controller or marks an existing one
 * as master type. Device creation goes through an IO device manager loaded from the working
 * context. Both delete paths detach each connector from its IO system, drop it from the
 * submodule's connector collection and then delete it, in that order.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using static Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    /// <summary>
    /// Wrapper for the interface submoudle.
    /// Purpose: makes testing possible.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.IInterfaceSubmoduleWrapper" />
    internal class InterfaceSubmoduleWrapper : IInterfaceSubmoduleWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSubmoduleWrapper"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <exception cref="ArgumentNullException"><paramref name="interfaceSubmodule" /> is <see cref="null" />.</exception>
        public InterfaceSubmoduleWrapper(ICoreObject interfaceSubmodule)
        {
            // Null is rejected here, so the other methods use the field without a check.
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        #region IInterfaceSubmoduleWrapper Members

        /// <summary>
        /// Creates the PROFINET IO controller connectors.
        /// </summary>
        public void CreateIoControllerConnectors()
        {
            var ioController = NavigationUtilities.GetIOController(m_InterfaceSubmodule);
            // With no controller found, a new one is created on the submodule's config object;
            // otherwise the existing controller is kept and only its IsMasterType attribute is
            // set.
            if (ioController == null)
            {
                var config = m_InterfaceSubmodule.GetConfigObject();
                // The action mode is derived from the current engineering system state.
                PnObjectUtilities.CreateIOController(config, global::Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetActionMode(config.HwcnBasicsFacade.EngineeringSystemState));
            }
            else
            {
                ((IConfigObject)ioController.GetConfigObject()).AttributeAccess.SetAnyAttribute("IsMasterType", true);
            }
        }

        /// <summary>
        /// Creates the IO device connectors.
        /// </summary>
        public void CreateIoDeviceConnectors()
        {
            var config = m_InterfaceSubmodule.GetConfigObject();
            // The manager is resolved by its full type name through the working context's DLC
            // manager.
            var ioDeviceManager = config.ConfigObject.GetWorkingContext()
                .DlcManager
                .Load("Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager") as IIODeviceManager;

            IIODeviceManagerContext context = new IODeviceManagerContext();
            // Both flags are passed to the manager, marking the device as sitting on a decentral
            // interface and to be created as a link.
            context.AddParameter(IODeviceManagerContextParameter.IsDecentralInterface, true);
            context.AddParameter(IODeviceManagerContextParameter.CreateAsLink, true);
            ioDeviceManager.OnIODeviceCreation(config.ConfigObject, context);
        }

        /// <summary>
        /// Deletes the io controller connector.
        /// </summary>
        public void DeleteIoControllerConnectors()
        {
            var config = m_InterfaceSubmodule.GetConfigObject();
            // Only the controller connector that carries an IO system is looked up; if there is
            // none, nothing is deleted.
            var ioController = NavigationUtilities.GetIOControllerIOSystemCarrier(config);

            if (ioController != null)
            {
                // The connector is first detached from its IO system, then purged from the
                // submodule's connector collection, and only then deleted.
                DisconnectFromIOSystem(ioController, PnNavigationUtility.GetIOSystemOfIOController);
                PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(config, ioController);
                PnObjectUtilities.DeleteObject(ioController);
            }
        }

        /// <summary>
        /// Deletes the io device connectors.
        /// </summary>
        public void DeleteIoDeviceConnectors()
        {
            var config = m_InterfaceSubmodule.GetConfigObject();
            // Each IO device connector goes through the same three steps as the controller; an
            // empty list leaves everything unchanged.
            foreach (IConfigObject ioDevice in NavigationUtilities.GetIODevices(config))
            {
                DisconnectFromIOSystem(ioDevice.ConfigObject, PnNavigationUtility.GetIOSystemOfIODevice);
                PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(config.ConfigObject, ioDevice.ConfigObject);
                PnObjectUtilities.DeleteObject(ioDevice.ConfigObject);
            }
        }

        #endregion IInterfaceSubmoduleWrapper Members

        /// <summary>
        /// Disconnects from IO system.
        /// </summary>
        /// <param name="iodeviceConnector">The iodevice connector.</param>
        /// <param name="ioSystemGetter">The io system getter.</param>
        private void DisconnectFromIOSystem(IConfigBase iodeviceConnector, Func<IConfigBase, IConfigBase> ioSystemGetter)
        {
            // The getter chooses the controller-side or device-side lookup, so one method serves
            // both kinds of connector.
            var ioSystem = ioSystemGetter(iodeviceConnector);
            // A connector without an IO system is not attached, so there is nothing to disconnect.
            if (ioSystem == null)
            {
                return;
            }

            // The disconnect runs as a named method call on the connector, with the Check argument
            // set to false.
            var methodData = iodeviceConnector.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "DisconnectFromMastersystem";
            methodData.Arguments["Check"] = false;
            ((IConfigObject)iodeviceConnector).BaseActions.CallMethod(methodData);
        }

        #region Fields

        /// <summary>
        /// Set once in the constructor and never reassigned.
        /// </summary>
        private ICoreObject m_InterfaceSubmodule;
        #endregion
    }
}
