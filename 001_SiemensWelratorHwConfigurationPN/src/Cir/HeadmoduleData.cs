using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Encapsulates the attribute values of headmodules
    /// </summary>
    internal class HeadmoduleData
    {
        #region Constants

        /// <summary>
        /// Dlc-Name for getting the NetworkIEFacade
        /// </summary>
        private const string s_NetworkIEFacadeDlcName = "Siemens.Simatic.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet.Services.NetworkIEFacade";
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        public byte[] IpAddress
        {
            get;

            private set;
        }

        /// <summary>
        /// Gets the ariuuid.
        /// </summary>
        public CoreBlob ARUuid
        {
            get;

            private set;
        }

        /// <summary>
        /// Gets the Device interface submodule of the headmodule.
        /// </summary>
        public IConfigBase DeviceInterfaceSubmodule
        {
            get;

            private set;
        }

        /// <summary>
        /// Gets the geo address.
        /// </summary>
        public GeoAddress GeoAddress
        {
            get;

            private set;
        }

        /// <summary>
        /// Gets a value indicating whether [IP address set in project].
        /// </summary>
        /// <value>
        /// <c>true</c> if [IP address set in project]; otherwise, <c>false</c>.
        /// </value>
        public bool IpAddressSetInProject
        {
            get;

            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HeadmoduleData"/> class.
        /// </summary>
        /// <param name="decentralInterfaceSubmodule">Decentral interface.</param>
        /// <param name="isBackup">True, if in backup project.</param>
        /// <param name="leadingInterface">Interface to construct the secondary lead info from.</param>
        /// <exception cref="System.ArgumentNullException">If no reference was specified.</exception>
        public HeadmoduleData(IConfigBase decentralInterfaceSubmodule, bool isBackup = false, IConfigBase leadingInterface = null)
        {
            IConfigBase networkInterfaceSubmodule = NavigationUtilities.GetNode(decentralInterfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface);
            IConfigBase ioDevice = NavigationUtilities.GetIODevice(decentralInterfaceSubmodule, null);

            DeviceInterfaceSubmodule = decentralInterfaceSubmodule;
            // The attribute value is cast to uint, and the bytes are taken in machine order and
            // then reversed, giving network order. For example, 0xC0A80001 becomes {192, 168, 0,
            // 1} on a little-endian machine.
            IpAddress = BitConverter.GetBytes((uint)networkInterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>(
                                                                                                                "NodeIPAddress", new AttributeAccessCode()));
            Array.Reverse(IpAddress);

            //Get information about the set ip address in the project. The ip address is
            //considered not to be set if the DLC is not available.
            INetworkIEFacade networkIEFacade = networkInterfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load(s_NetworkIEFacadeDlcName)
                                                                        as INetworkIEFacade;
            // A missing facade DLC counts as "not set in project".
            IpAddressSetInProject = (networkIEFacade != null) ? networkIEFacade.IsIPConfiguredInProject(networkInterfaceSubmodule) : false;

            // In a backup project, the AR UUID, IO system number and position come from the
            // leading interface. The station number still comes from this module's IO device.
            if (isBackup)
            {
                if (leadingInterface == null)
                {
                    throw new ArgumentNullException("leadingInterface");
                }

                ICoreObject headmoduleIODevice = NavigationUtilities.GetContainer(leadingInterface.CoreObject);
                ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(leadingInterface.CoreObject);
                // Devices without an IO system get IO system number 0.
                int ioSystemPosNumber = (ioSystem != null) ? AttributeUtilities.GetPositionNumber(ioSystem) : 0;

                // The AR UUID may be null when the attribute is missing; GetHashedValues then
                // yields an empty hash.
                ARUuid = leadingInterface.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", new AttributeAccessCode(), null);

                GeoAddress = new GeoAddress
                {
                    StationNumber = (ushort)ioDevice.AttributeAccess.GetAnyAttribute<Int32>("PnStationNumber", new AttributeAccessCode()),
                    IoSystemNumber = (ushort)ioSystemPosNumber,
                    PositionNumber = (UInt16)AttributeUtilities.GetPositionNumber(headmoduleIODevice)
                };
            }
            else
            {
                ICoreObject headmoduleIODevice = NavigationUtilities.GetContainer(decentralInterfaceSubmodule.CoreObject);
                ARUuid = decentralInterfaceSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", new AttributeAccessCode(), null);
                ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(decentralInterfaceSubmodule.CoreObject);
                int ioSystemPosNumber = (ioSystem != null) ? AttributeUtilities.GetPositionNumber(ioSystem) : 0;

                GeoAddress = new GeoAddress
                {
                    StationNumber = (ushort)ioDevice.AttributeAccess.GetAnyAttribute<Int32>("PnStationNumber", new AttributeAccessCode()),
                    IoSystemNumber = (ushort)ioSystemPosNumber,
                    PositionNumber = (UInt16)AttributeUtilities.GetPositionNumber(headmoduleIODevice)
                };
            }
        }

        #endregion
    }
}
