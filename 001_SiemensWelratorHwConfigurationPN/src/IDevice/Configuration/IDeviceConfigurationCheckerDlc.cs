using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Configuration
{
    /// <summary>
    /// class for multi use and to share functionality with other plugins.
    /// </summary>
    internal class IDeviceConfigurationCheckerDlc : DlcBase, IIDeviceConfigurationChecker
    {
        #region Fields

        /// <summary>
        /// Backlink to the device navigation utility
        /// </summary>
        private readonly IIDeviceNavigation m_IDeviceNavigation;

        /// <summary>
        /// Backlink to the IDeviceAttributeUtility
        /// </summary>
        private readonly IIDeviceAttributeUtility m_IDeviceAttributeUtility;
        #endregion Fields

        #region Methods

        /// <summary>
        /// Initializes a new instance of the IDeviceConfigurationCheckerDlc class
        /// </summary>
        public IDeviceConfigurationCheckerDlc()
        {
            this.m_IDeviceNavigation = new IDeviceNavigation();
            this.m_IDeviceAttributeUtility = new IDeviceAttributeUtility();
        }

        #region IIDeviceConfigurationChecker Members

        /// <summary>
        /// Checks if the interfacesubmodule is i device capable
        /// </summary>
        /// <param name="interfaceSubmodule">An interfacesubmodule instance</param>
        /// <returns>true if the interfacesubmodule is i device capapable otherwise false</returns>
        public bool IsIDeviceCapable(ICoreObject interfaceSubmodule)
        {
            // A null argument throws; a null list of operating modes only means the interface is
            // not capable.
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            bool result = false;
            IList<PnIoOperatingMode> supportedOperatingModes = this.m_IDeviceAttributeUtility.GetPnIoOperatingModesSupported(interfaceSubmodule);

            if (supportedOperatingModes != null)
            {
                // Either the pure IO device mode or the combined device and controller mode is
                // enough to count as capable.
                if (supportedOperatingModes.Contains(PnIoOperatingMode.IODevice) || supportedOperatingModes.Contains(PnIoOperatingMode.IODeviceIOControler))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Filters a list of interface submodules and returns all of them they 
        /// are i device capable
        /// </summary>
        /// <param name="interfaceSubmodules">List of interface submodules</param>
        /// <returns>Filtered list of i device capable interface submodules</returns>
        public IList<ICoreObject> FilterIDeviceCapableIntefaces(IList<ICoreObject> interfaceSubmodules)
        {
            if (interfaceSubmodules == null)
            {
                throw new ArgumentNullException("interfaceSubmodules");
            }

            IList<ICoreObject> result = new List<ICoreObject>();

            // The filter keeps input order. A null element in the list throws inside
            // IsIDeviceCapable.
            foreach (ICoreObject interfaceSubmodule in interfaceSubmodules)
            {
                if (this.IsIDeviceCapable(interfaceSubmodule))
                {
                    result.Add(interfaceSubmodule);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if the interfacesubmodules lowest operating mode is IDevice
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to check</param>
        /// <returns>true if the lowest operating mode is IDevide otherwise false</returns>
        public bool IsIODeviceOperatingMode(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            return this.m_IDeviceAttributeUtility.IsIODeviceOperatingMode(interfaceSubmodule);
        }

        /// <summary>
        /// Checks if the interfacesubmodules lowest operating mode is IOController
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to check</param>
        /// <returns>true if the lowest operating mode is IOController otherwise false</returns>
        public bool IsIOControllerOperatingMode(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            return this.m_IDeviceAttributeUtility.IsIOControllerOperatingMode(interfaceSubmodule);
        }

        /// <summary>
        /// Gets a list of all Idevice interface submodules plugged cleanly on a ioController interface submodule
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">Interface submodule of a ioController</param>
        /// <returns>List of Idevice interface submodules</returns>
        public IList<ICoreObject> GetAssignedIDeviceInterfaceSubmodules(ICoreObject controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("controllerInterfaceSubmodule");
            }
            IList<ICoreObject> result = new List<ICoreObject>();

            // Interfaces that are not in controller mode always get an empty list, never null.
            if (this.m_IDeviceAttributeUtility.IsIOControllerOperatingMode(controllerInterfaceSubmodule))
            {
                // The connector collection is disposed once the loop ends.
                using (ICoreObjectCollection ioConnectors = this.m_IDeviceNavigation.GetIODeviceConnectorsOfControllerInterface(controllerInterfaceSubmodule))
                {
                    // A null connector collection yields an empty result.
                    if (ioConnectors != null)
                    {
                        foreach (ICoreObject ioConnector in ioConnectors)
                        {
                            ICoreObject interfaceSubmodule = this.m_IDeviceNavigation.GetInterfaceSubmoduleOfConnector(ioConnector);
                            if (interfaceSubmodule != null)
                            {
                                // Only connected interfaces whose operating mode is IDevice are
                                // returned; connectors without an interface submodule are skipped.
                                if (this.m_IDeviceAttributeUtility.IsIDeviceOperatingMode(interfaceSubmodule))
                                {
                                    result.Add(interfaceSubmodule);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if the IDevice is enabled. This is needed because all IDevice devices have
        /// this IDevice flag enabled all the time.
        /// </summary>
        /// <param name="interfaceSubmodule">Interfacesubmodule to check</param>
        /// <remarks>
        /// If the interface submodule is assigned to a idevice system edge, this function
        /// returns true iff the PDEV attribute is present.
        /// </remarks>
        /// <returns>true if the idevice is enabled otherwise false</returns>
        public bool IsPDevEnabled(ICoreObject interfaceSubmodule)
        {
            // Unlike the other members, this one does not check for null here; it passes the
            // argument straight to the utility.
            return this.m_IDeviceAttributeUtility.IsPdevEnabled(interfaceSubmodule);
        }
        #endregion

        /// <summary>
        /// Clone method
        /// </summary>
        /// <param name="workingContext">working context for cloning object</param>
        /// <returns>cloned idlc instance</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The clone gets fresh navigation and utility instances and is attached to the given
            // working context, not to this instance's context.
            IDeviceConfigurationCheckerDlc clone = new IDeviceConfigurationCheckerDlc();
            ((IDlc)clone).Attach(workingContext);
            return clone;
        }

        #endregion methods
    }
}
