/*
 * Walks every interface on a subnet and corrects the watchdog factor of each IO device reached
 * through an interface whose PnMrpRole is not NotInRing. For each such interface it resolves the
 * IO device connector and its controller. It reads the update time, the current factor and the
 * controller's ring role into a WatchdogFactorConsistencyRole, lets ConcreteAdaptionFactory choose
 * a strategy and runs it. Devices whose factor was written are collected as DTOs and published in
 * DevicesWithChangedWatchdogFactor, which every call that finds interfaces replaces.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption.Factories;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

    public class DoAdaptWatchdogFactor : IDoAdaptWatchdogFactor
    {
        public IEnumerable<IAutomaticAdaptedWatchdogDto> DevicesWithChangedWatchdogFactor { get; private set; }

        public DoAdaptWatchdogFactor(INavigationUtilitiesFacade navigationUtilitiesFacade, IIODeviceConnectorUtility ioDeviceConnectorUtility)
        {
            // Both utilities are required. The list starts empty, so reading it before any run
            // returns no devices.
            m_NavigationUtilitiesFacade = navigationUtilitiesFacade ?? throw new ArgumentNullException(nameof(navigationUtilitiesFacade));
            DevicesWithChangedWatchdogFactor = new List<IAutomaticAdaptedWatchdogDto>();
            m_IODeviceConnectorUtility = ioDeviceConnectorUtility ?? throw new ArgumentNullException(nameof(ioDeviceConnectorUtility));
        }

        public bool AdaptWatchdogfactor(ICoreObject subnet)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            // Starts true and is ANDed with each device result, so one failure makes the whole
            // call false while the remaining interfaces are still processed.
            bool bResult = true;
            using (var interfaces = m_NavigationUtilitiesFacade.GetInterfacesOfSubnet(subnet))
            {
                // A null interface collection returns false and leaves
                // DevicesWithChangedWatchdogFactor as it was after the previous call.
                if (interfaces == null)
                {
                    return false;
                }

                IList<IAutomaticAdaptedWatchdogDto> devicesForDisplay = new List<IAutomaticAdaptedWatchdogDto>();
                foreach (ICoreObject deviceInterface in interfaces)
                {
                    var pnMrpRole = GetPnMrpRoleOfInterface(deviceInterface);
                    // skip interface if it is not part of a ring
                    if (pnMrpRole == AttributeValues.PnMrpRole.NotInRing)
                    {
                        continue;
                    }

                    bResult &= AdaptWatchdogfactorInternal(deviceInterface, devicesForDisplay);
                }

                // The list is assigned only after the loop, so callers see either this run's
                // complete list or the earlier one.
                DevicesWithChangedWatchdogFactor = devicesForDisplay;
            }

            return bResult;
        }

        /// <summary>
        /// Returns true when the interface has no IO device connector, so such interfaces count as
        /// success without any change.
        /// </summary>
        private bool AdaptWatchdogfactorInternal(ICoreObject interfaceModule, ICollection<IAutomaticAdaptedWatchdogDto> dtoList)
        {
            bool result = true;
            var ioDevice = m_IODeviceConnectorUtility.GetIODeviceConnector(interfaceModule);
            if (ioDevice != null)
            {
                var ioDeviceConfig = ioDevice.GetConfigObject();
                var controller = m_NavigationUtilitiesFacade.GetControllerOfDevice(interfaceModule, interfaceModule.LoadHwcnBasicsFacadeDlc());
                // A null controller is treated as NotInRing by GetPnMrpRoleOfInterface.
                var controllerMrpRole = GetPnMrpRoleOfInterface(controller);
                var updateTimeOfIoDevice = (long)Utility.GetUpdateTimeOfIODevice(ioDeviceConfig, true);
                // 0 is passed as the fallback for the current factor, which both strategies treat
                // as below 3 and therefore invalid.
                var watchdogFactorIoDevice = ioDeviceConfig.AttributeAccess.GetAnyAttribute("PnIoWatchdogFactor", new AttributeAccessCode(), 0L);

                // The typed model object is disposed at the end of this block, after the strategy
                // has run; here it only serves to find the controller's PN interface.
                using (var ioDeviceConnector = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectIODevice>(
                    ioDevice, ioDeviceConfig.HwcnBasicsFacade))
                {
                    IWatchdogFactorConsistencyRoleExtended watchdogFactorRole =
                        new WatchdogFactorConsistencyRole(ioDevice,
                            controllerMrpRole,
                            updateTimeOfIoDevice,
                            watchdogFactorIoDevice,
                            GetControllerPnInterface(ioDeviceConnector));

                    // A new strategy is created for each device, so Adapted starts false and
                    // reflects only this device's write.
                    IAutomaticWatchdogAdaption adaption = new ConcreteAdaptionFactory().Get(watchdogFactorRole);
                    result = adaption.Adapt(ioDevice, watchdogFactorRole);

                    if (adaption.Adapted == true)
                    {
                        // Built after the write, so the DTO reads the newly set factor.
                        IAutomaticAdaptedWatchdogDto for_display = new AutomaticAdaptedWatchdogDto(ioDevice);
                        dtoList.Add(for_display);
                    }
                }
            }

            return result;
        }

        private AttributeValues.PnMrpRole GetPnMrpRoleOfInterface(ICoreObject deviceInterface)
        {
            if (deviceInterface != null)
            {
                AttributeAccessCode tCode = new AttributeAccessCode();
                // The attribute is read as uint with 0 as fallback, then cast through int into the
                // enum.
                return
                    (AttributeValues.PnMrpRole)(int)deviceInterface.GetConfigObject().AttributeAccess.GetAnyAttribute("PnMrpRole", tCode, 0u);
            }
            return AttributeValues.PnMrpRole.NotInRing;
        }

        /// <summary>
        /// Returns null when the device has no head module to a master system, and the role then
        /// receives that null.
        /// </summary>
        private ITypedModelObjectPNInterface GetControllerPnInterface(ITypedModelObjectIODevice ioDeviceConnector)
        {
            if (ioDeviceConnector.HeadModuleToMasterSystem == null)
            {
                return null;
            }

            return ioDeviceConnector.HeadModuleToMasterSystem.PNIOController.PNInterface;
        }

        #region Fields

        private readonly INavigationUtilitiesFacade m_NavigationUtilitiesFacade;
        private readonly IIODeviceConnectorUtility m_IODeviceConnectorUtility;

        #endregion
    }
}
