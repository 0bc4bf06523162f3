using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Wrapper for ensuring only a single instance of S7Dos wrapper is in use.
    /// </summary>
    public interface ITransferOnlineAccessService
    {
        /// <summary>
        /// Specify the nic to be used for broadcasting.
        /// </summary>
        /// <param name="nic">NIC or IP address</param>
        /// <returns>Error Code of s7dos operation</returns>
        S7DosError SetS7DosConnection(string nic);

         /// <summary>
        /// Setup the s7ie discovery service with initial setting.
        /// </summary>
        /// <param name="max_repeat">Maximal Repetitions for s7ie</param>
        /// <param name="timeout">Frequency of broadcasting request</param>
        /// <param name="discover_time">Duration of the discovery process</param>
        /// <returns>Success or not</returns>
        bool SetNetworkParam(byte max_repeat = 0, byte timeout = 0, byte discover_time = 0);

         /// <summary>
        /// Get all online devices attached under the same port.
        /// </summary>
        /// <returns>A list of device hashtable</returns>
        List<Hashtable> GetLifeLists();

         /// <summary>
        /// Get the additional information of the device.
        /// </summary>
        /// <param name="s7IE_RES_Identify">Identy service response type</param>
        /// <returns>A list of extra device information</returns>
        List<Hashtable> GetDeviceNetworkParams(S7DosStruct.S7IE_RES_Identify s7IE_RES_Identify);

         /// <summary>
        /// Get the node params of the device.
        /// </summary>
        /// <param name="node">Node instance</param>
        /// <param name="device">Device hastable</param>
        /// <returns>Succeeded or not</returns>
        bool GetIeParams(S7DosStruct.CD7NODESTRUCT node, Hashtable device);

        /// <summary>
        /// Blink a button on the identified device with the given MAC address.
        /// </summary>
        /// <param name="device">Device object wrapper</param>
        /// <returns>True operation has succeeded otherwise false</returns>
        bool ShowDeviceLocation(IDeviceOnlineAccess device);

        /// <summary>
        /// Set the ip address and netmask of the device.
        /// </summary>
        /// <param name="input_ip">New IP address of HMI</param>
        /// <param name="input_netmask">New subnet mask of HMI</param>
        /// <param name="input_gateway">New Gateway of HMI</param>
        /// <param name="device">HMI device object instance</param>
        /// <returns>Error code of setting IP params oparation</returns>
        S7DosError SetIeParams(string input_ip, string input_netmask, string input_gateway, IDeviceOnlineAccess device);

        /// <summary>
        /// Set the new station name and DNS info of the device
        /// </summary>
        /// <param name="input_stationName">New station name of HMI</param>
        /// <param name="input_dns">New DNS of HMI</param>
        /// <param name="device">HMI device object instance</param>
        /// <returns>Error code of setting station name oparation</returns>
        S7DosError SetStationName(string input_stationName, string input_dns, IDeviceOnlineAccess device);

         /// <summary>
        /// Close S7Dos interface.
        /// </summary>
        /// <returns>.true if operation is succeeded otherwise false</returns>
        bool CloseS7DosDB();

         /// <summary>
        /// Discover the interface information of specified index.
        /// </summary>
        /// <param name="index">interface index starts from 1.</param>
        /// <param name="nicName">nic display name</param>
        /// <returns>Error code of operation</returns>
        S7DosError GetNIC(int index, out string nicName);

         /// <summary>
        /// Async version of <see cref="SetS7DosConnection"/>'
        /// </summary>
        /// <param name="nic">NIC or IP address</param>
        /// <returns>Error code of s7dos operation</returns>
        Task<S7DosError> AsyncSetS7DosConnection(string nic);

         /// <summary>
        /// Async version of <see cref="GetLifeLists"/>.
        /// </summary>
        /// <returns>Error code of s7dos operation</returns>
        Task<List<Hashtable>> AsyncGetLifeLists();

        /// <summary>
        /// Make a ping packet to the selected ip address and waits for the connection becomes available.
        /// </summary>
        /// <param name="selectedIP">Target ip address</param>
        /// <returns>Ping replay packet status</returns>
        Task<IPStatus> AsyncConnection(IPAddress selectedIP);

        /// <summary>
        /// Async version of <see cref="SetIeParams(string, string, string, IDeviceOnlineAccess)"/>.
        /// </summary>
        /// <param name="deviceOnlineAccess">WaldorfOnlineAccessImp.</param>
        /// <param name="inputParams">Input parameters at index 0 Is DNS,1 isMac Address,2 Is IP Address,3 is Subnet mask, 4 id gateway</param>
        /// <returns>S7DosError.</returns>
        Task<S7DosError> AsyncSetIeParams(IDeviceOnlineAccess deviceOnlineAccess, string[] inputParams);

        /// <summary>
        /// Async version of <see cref="SetStationName"/>.
        /// </summary>
        /// <param name="deviceOnlineAccess">WaldorfOnlineAccessImp.</param>
        /// <param name="inputParams">Input parameters at index 0 Is DNS,1 isMac Address.</param>
        /// <returns>S7DosError.</returns>
        Task<S7DosError> AsyncSetStationName(IDeviceOnlineAccess deviceOnlineAccess, string[] inputParams);

        /// <summary>
        /// Gets V5.0 Additional Advanced Information.
        /// </summary>
        /// <param name="deviceOnlineAccess">WaldorfOnlineAccessImp.</param>
        void GetSingleAdvancedInformation(ref Hashtable deviceOnlineAccess);

        /// <summary>
        /// Stop Discoery Service from further discovery
        /// </summary>
        void StopSNMPCommunication();

        /// <summary>
        /// Connection through Ping
        /// </summary>
        /// <param name="selectedIP">Selected Ip Address</param>
        /// <returns>Ping reply status</returns>
        IPStatus Connection(IPAddress selectedIP);

        /// <summary>
        /// Set IE_DHCPClientParams
        /// </summary>
        /// <param name="input_dns">DNS Ip to be set</param>
        /// <param name="device">WaldorfOnlineAccess object</param>
        /// <returns>S7DosError.</returns>
        S7DosError SetIeParamsDHCP(string input_dns, IDeviceOnlineAccess device);

        /// <summary>
        /// Return if given device is of type any V5 type
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <param name="fwVersion">FW Version string</param>
        /// <returns>true /false</returns>
        bool IsV5Device(string deviceType, string fwVersion);

        /// <summary>
        /// returns true if device is <5.0 else false
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <returns>true /false</returns>
        bool IsDeviceUnderV5(string deviceType);
    }
}
