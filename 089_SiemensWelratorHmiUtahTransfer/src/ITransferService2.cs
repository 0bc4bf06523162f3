using System.Collections.Generic;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Transfer service for WebServices
    /// </summary>
    public interface ITransferService2 : ITransferService
    {
        /// <summary>
        /// GetWirelessModule methode for WirelessModuleManager to request wireless module data from device
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/>/<see cref="WirelessModuleSetting"/> returns wireless module data in WirelessModuleSetting Obj</returns>
        Task<(TransferResults result, WirelessModuleSetting moduleProperty)> GetWirelessModuleAsync(string transferSettings, string hostName);

        /// <summary>
        /// Set4GNetworkState methode for WirelessModuleManager to set 4G enable/disable state
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="state">boolean state for 4G enable/disable</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="WirelessModuleSetting"/> returns success/failure status</returns>
        Task<TransferResults> Set4GNetworkStateAsync(string transferSettings, string hostName, bool state);

        /// <summary>
        /// Set4GNetworkAPNSetting Method for WirelessModuleManager to set Apn 4G Settings
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="apnSetting">wireless module DTO object for storing apn settings</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="WirelessModuleSetting"/> returns success/failure status</returns>
        Task<TransferResults> Set4GNetworkAPNSettingAsync(string transferSettings, string hostName, WirelessModuleSetting apnSetting);

        /// <summary>
        /// Get WifiSTANetworkList methode for WirelessModuleManager to request wireless module networklist
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/> of <see cref="TransferResults"/>/<see cref="List{T}"/> returns STANetworkList </returns>
        Task<(TransferResults result, List<STANetworkModel> networkHTML)> GetWifiSTANetworkListAsync(string transferSettings, string hostName);

        /// <summary>
        /// SetWifiNetworkState methode for WirelessModuleManager to set wireless module network state
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="state">Network state</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="WirelessModuleSetting"/> returns success/failure status</returns>
        Task<TransferResults> SetWifiNetworkStateAsync(string transferSettings, string hostName, bool state);

        /// <summary>
        /// Refresh WifiSTANetwork List from device
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="List{T}"/> returns success/failure status</returns>
        Task<TransferResults> RefreshWifiSTANetworkAsync(string transferSettings, string hostName);

        /// <summary>
        /// Change WifiModuleType to desired values
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="moduleType">Module type to be set</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> ChangeWifiModuleTypeAsync(string transferSettings, string hostName, string moduleType);

        /// <summary>
        /// Connect to a WifiNetwork at mentioned Station SSID
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="networkName">Station SSID Name</param>
        /// <param name="password">Network Password</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> ConnectToNetworkAsync(string transferSettings, string hostName, string networkName, string password);

        /// <summary>
        /// Disconnect from Current Connected Network
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> DisconnectCurrentNetworkAsync(string transferSettings, string hostName);

        /// <summary>
        /// Set Wifi Module PLCAccessControlSetting
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="isPLCAccessEnabled">boolean state for PLC access enable/disable</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetPLCAccessControlStateAsync(string transferSettings, string hostName, bool isPLCAccessEnabled);

        /// <summary>
        /// Set Wifi STA mode Network DHCP Setting
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="setting">Data Transfer object which filled with parameter like dnsip,</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetWifiSTANetworkDHCPAsync(string transferSettings, string hostName, WirelessModuleSetting setting);

        /// <summary>
        /// SetWifiAPNetworkAsync method for WirelessModuleManger to set APNetwork on device
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="setting">Data Transfer object which includes APNetwork params with other Wifi params</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetWifiAPNetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting);

        /// <summary>
        /// SetIOTNetworkAsync method for WirelessModuleManger to set IOT Network settings on device
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="setting">Data Transfer object which includes IOT settings</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetIOTNetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting);

        /// <summary>
        /// Set Wifi STA mode Network Setting
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="setting">Data Transfer object which DNS Setting with other Wifi params</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetWifiSTANetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting);

        /// <summary>
        /// GetVncSetting
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="VNCServerSetting"/> returns settings</returns>
        Task<(TransferResults result, VNCServerSetting settings)> GetVNCServerSettingAsync(string transferSettings, string hostName);

        /// <summary>
        /// Set VNC Server Data
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="postData">Key value pair of VNC server settings (To enable operator/monitor earlier password needs to be passes </param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="VNCServerSetting"/>returns success/failure status</returns>
        Task<TransferResults> SetVNCServerSettingAsync(string transferSettings, string hostName, Dictionary<string, object> postData);

        /// <summary>
        /// Get curerent NTP Setting Using GetAPI
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="NTPSetting"/>returns settings</returns>
        Task<(TransferResults result, NTPSetting settings)> GetNTPSettingAsync(string transferSettings, string hostName);

        /// <summary>
        /// Set Nex NTP details
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="postData">NTP setting with key value, Will be passed to service</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>returns success/failure status</returns>
        Task<TransferResults> SetNTPSettingAsync(string transferSettings, string hostName, Dictionary<string, object> postData);

        /// <summary>
        /// Test Ntp Server Name and return time
        /// </summary>
        /// <param name="transferSettings">Transfer settings</param>
        /// <param name="hostName">host Name Webservice or Windows platform</param>
        /// <param name="postData">NTP setting with key value, Will be passed to service</param>
        /// <returns><see cref="Task{TResult}"/><see cref="TransferResults"/>/<see cref="bool"/> returns true/false or Time</returns>
        Task<(TransferResults result, long syncTime)> TestNTPServerNameAsync(string transferSettings, string hostName, Dictionary<string, object> postData);
    }
}
