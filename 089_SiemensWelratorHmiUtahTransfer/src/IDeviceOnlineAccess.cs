using System.Net;
using System.Net.NetworkInformation;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Device online access object wrapper
    /// </summary>
    public interface IDeviceOnlineAccess
    {
        /// <summary>
        /// Discovery V5 Station Type
        /// </summary>
        string StationType { get; set; }

        /// <summary>
        /// Discovery V5 Ip address
        /// </summary>
        string IPAddress { get; set; }

        /// <summary>
        /// Discovery V5 Mac Address
        /// </summary>
        string MACAddress { get; set; }

        /// <summary>
        /// Discovery V5 Station Name
        /// </summary>
        string StationName { get; set; }

        /// <summary>
        /// Discovery V5 LTSAP address
        /// </summary>
        uint LTSAP { get; set; }

        /// <summary>
        /// Discovery V5 RTSAP Address
        /// </summary>
        uint RTSAP { get; set; }

        /// <summary>
        /// Advanced V5 Local IP address
        /// </summary>
        string LocalIPAddress { get; set; }

        /// <summary>
        /// Advanced V5 Local Subnet mask
        /// </summary>
        string LocalSubnetMask { get; set; }

        /// <summary>
        /// Advanced V5 Local  Default Router
        /// </summary>
        string LocalDefaultRouter { get; set; }

        /// <summary>
        /// Advanced V5 Local Gateway
        /// </summary>
        string LocalGateway { get; set; }

        /// <summary>
        /// HMI FW Version
        /// </summary>
        string FWVersion { get; set; }

        /// <summary>
        /// HMI Serial number
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Device Type (NotNULL)
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// HMI MLFB
        /// </summary>
        string MLFB { get; set; }

        /// <summary>
        /// HMI Hardware version
        /// </summary>
        string HWVersion { get; set; }

        /// <summary>
        /// Is Device Online
        /// </summary>
        bool Online { get; set; }

        /// <summary>
        /// Hardware Connection Type
        /// </summary>
        NETWORK_TYPE ModeType { get; set; }

        /// <summary>
        /// HC Address (NotNULL)
        /// </summary>
        string CommunicationSetting { get; set; }
        
        /// <summary>
        /// Discovery V5 Local DNS Server Address
        /// </summary>
        string LocalDNSAddress { get; set; }

        /// <summary>
        /// Gets or sets Discovery DHCP client ID
        /// </summary>
        string DHCPClientID { get; set; }
    }
}
