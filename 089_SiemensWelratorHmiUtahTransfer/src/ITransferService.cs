using System;
using System.Drawing;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Transfer Results going to be associated with asynchronous methods.
    /// </summary>
    public enum TransferResults
    {
        /// <summary>
        /// Action succeeded.
        /// </summary>
        Succeeded = 0,
        /// <summary>
        /// Action failed.
        /// </summary>
        Failed = 1,
        Cancel,
        Error,
        FailedWithoutActivityInfo,
        InternalError,
        OSUpdateRequired,
        Success_without_Transfer,
        TransferAllowed,
        TransferError,
        TransferStarted,
        // A passed version check (or transfer): the transfer snap-in reads it as TransferAllowed, the motion link's
        // online manager as TransferSuccess.
        TransferSuccess = TransferAllowed,
        // Other names of success (the transfer pages test a restore's or a query's result as one or another of them).
        OK = Succeeded,
        Ok = Succeeded,
        Success = Succeeded,
        Successful = Succeeded
    }

    /// <summary>
    /// Message severity.
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// Information severity.
        /// </summary>
        Information = 0,
        /// <summary>
        /// Warning severity.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Fatal errror messasge.
        /// </summary>
        Error = 2,
        Info
    }

    /// <summary>
    /// Customer could call Get communication setting to get HCaddress and then call QueryStatus syn method to get status info. Customer also could just call QueryStatus asyn method.
    /// </summary>
    public struct QueryStatusResult
    {
        /// <summary>
        /// Query result.
        /// </summary>
        public TransferResults Results;

        /// <summary>
        /// Connected Device type.
        /// </summary>
        public string ConnectedDeviceType;

        /// <summary>
        /// Current Running FW Version.
        /// </summary>
        public string ConnectedFWVerion;

        /// <summary>
        /// Initialize a new instance of <seealso cref="QueryStatusResult"/>.
        /// </summary>
        /// <param name="results">Query result.</param>
        public QueryStatusResult(TransferResults results) : this(results, string.Empty, string.Empty)
        {

        }

        /// <summary>
        /// Initialize a new instance of <seealso cref="QueryStatusResult"/>.
        /// </summary>
        /// <param name="results">Query result.</param>
        /// <param name="connectedDeviceType">Connected Device type.</param>
        /// <param name="connectedFWVerion">Current Running FW Version.</param>
        public QueryStatusResult(TransferResults results, string connectedDeviceType, string connectedFWVerion)
        {
            // Every field is assigned here, so the one-argument constructor that chains in with
            // string.Empty leaves the device type and firmware version empty rather than null.
            Results = results;
            ConnectedDeviceType = connectedDeviceType;
            ConnectedFWVerion = connectedFWVerion;
        }
    }

    /// <summary>
    /// TransferServiceMessage event handler
    /// </summary>
    /// <param name="sev">Transfer message sevirity</param>
    /// <param name="message">Transfer message</param>
    public delegate void TransferMessageEventHandler(MessageSeverity sev, string message);

    /// <summary>
    /// TransferServiceStatus event handler
    /// </summary>
    /// <param name="percent">Transfer percent</param>
    public delegate void TransferStatusEventHandler(int percent);

    /// <summary>
    /// TransferServiceFinished event handler
    /// </summary>
    /// <param name="success">Whether transfer is success</param>
    public delegate void TransferFinishedEventHandler(bool success);

    /// <summary>
    /// TransferServiceMessageBox event handler
    /// </summary>
    /// <param name="message">MessageBox's message</param>
    /// <param name="caption">MessageBox's caption</param>
    /// <param name="lastError">last error code of transfer service</param>
    /// <param name="type">MessageBox's type</param>
    /// <param name="defaultButton">Default button</param>
    /// <returns>Return the chosen DialogResult</returns>
    public delegate int TransferMessageBoxEventHandler(string message, string caption, int lastError, int type, int defaultButton);

    /// <summary>
    /// TransferServiceInput event handler 
    /// </summary>
    /// <param name="message">Input's message</param>
    /// <param name="caption">Input's caption</param>
    /// <returns>return the input string</returns>
    public delegate string TransferInputEventHandler(string message, string caption);

    /// <summary>
    /// TransferServiceEnableCancel event handler
    /// </summary>
    /// <param name="canBeCancel">whether the transfer operation can be cancel</param>
    public delegate void EnableCancelEventHandler(bool canBeCancel);

    /// <summary>
    /// TransferServiceSetText event handler
    /// </summary>
    /// <param name="text">the text needs to be showed on the dialog</param>
    public delegate void TransferSetTextEventHandler(string text);
    /// <summary>
    /// Provide operations to transfer data to and from devices by using functional units, example like HMINet, secure_ms ...etc. Please note some devices may not support some functional units, anytime the user would like to do some transfer operation. It should refer to the dilver manual about devices support in which directions and what functional units to use for a given device.
    /// </summary>
    public interface ITransferService
    {
        /// <summary>
        /// Raised during a transfer service operation like Transfer or TransferSync to propagate transfer messages.
        /// </summary>
        event TransferMessageEventHandler TransferServiceMessage;
        /// <summary>
        /// Raised during a transfer service operation like Transfer or TransferSync to show a detailed message box.
        /// </summary>
        event TransferMessageBoxEventHandler TransferServiceMessageBox;
        /// <summary>
        /// Raised during a transfer service operation like Transfer or TransferSync when an input is required.
        /// </summary>
        event TransferInputEventHandler TransferServiceInput;
        /// <summary>
        /// Indicate if the transfer operation can be cancelled or not
        /// </summary>
        event EnableCancelEventHandler TransferServiceEnableCancel;
        /// <summary>
        /// Raised during a transfer service operation like OSUpdate 
        /// </summary>
        event TransferSetTextEventHandler TransferServiceSetText;
        /// <summary>
        /// Raised during a transfer service operation like Transfer or TransferSync to propagate transfer progress.
        /// </summary>
        event TransferStatusEventHandler TransferServiceStatus;
        /// <summary>
        /// Raised when a transfer service operation like Transfer or TransferSync has ended.
        /// </summary>
        event TransferFinishedEventHandler TransferServiceFinished;
        /// <summary>
        /// Verify the designated device is consistence with the device types of the project or not.
        /// </summary>
        /// <param name="device">The device to be checked.</param>
        /// <returns>The transfer project result.</returns>
        bool CheckConsistence(IHmiDevice device);

        /// <summary>
        /// Check the version compatibility.
        /// </summary>
        /// <param name="device">The device to be checked.</param>
        /// <returns>The check version result.</returns>
        TransferResults CheckVersion(IHmiDevice device);

        /// <summary>
        /// Start transferring specified file to connected device.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="sOutputFile">The output file name.</param>
        /// <returns>Transfer result.</returns>
        TransferResults Transfer(IHmiDevice device, string sOutputFile);

        /// <summary>
        /// Takes the same target device and output file as the two-argument overload, plus an extra
        /// info string.
        /// </summary>
        TransferResults Transfer(IHmiDevice device, string sOutputFile, string info);

        /// <summary>
        /// Transfer the project runtime file synchronously (using copy file api).
        /// Please note:
        /// This will keep blocking till the transfer process of all files completed.
        /// Please use this API carefully.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="sOutputFile">The output file name.</param>
        /// <returns>Transfer result.</returns>
        TransferResults TransferSync(IHmiDevice device, string sOutputFile);

        /// <summary>
        /// Execute the backup operation.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The deivce link address.</param>
        /// <param name="backupType">The backup type.</param>
        /// <param name="backupFile">The backup file.</param>
        /// <returns>The backup result.</returns>
        TransferResults Backup(string deviceType, string deviceLink, string backupType, string backupFile);

        /// <summary>
        /// Execute the restore operation.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="restoreFile">The restore file path.</param>
        /// <returns>The restore result.</returns>
        TransferResults Restore(string deviceType, string deviceLink, string restoreFile);

        /// <summary>
        /// Execute the options operation.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="selection">The selection item.</param>
        /// <param name="param">The parameter.</param>
        /// <returns>The options.</returns>
        TransferResults Options(string deviceType, string deviceLink, string selection, string param);

        /// <summary>
        /// Execute the osupdate operation.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="imgPath">The image path.</param>
        /// <param name="param">The parameter.</param>
        /// <returns>The options.</returns>
        TransferResults OSUpdate(string deviceType, string deviceLink, string imgPath, string param);

        /// <summary> 
        /// Check whether firmware update is possible.
        /// FileTransfer is not supported the webLoader method.
        /// The response content must be a JSON that consists of ConnectedDeviceType and the other key-values.
        /// The link of update file will be replaced to the URL automatically by backend. 
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="imagePath">The image path.</param>
        /// <returns>The task <see cref="Task"/> that results in a <see cref="QueryStatusResult"/> indicating the result of check update possible.</returns>
        Task<QueryStatusResult> QueryStatusAsync(string deviceType, string deviceLink, string imagePath = "");

        /// <summary>
        /// Get fireware information of current project.
        /// The response content must be a JSON.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="imagePath">The image path</param>
        /// <returns>The Firmware info is basically consists of FwMode Firmware TransferMode FwLocal Firmware Name Firmware Version. Currently only CPA HMI device supported</returns>
        Task<TransferResults> GetFirmwareInfoAsync(string deviceType, string deviceLink, string imagePath);

        /// <summary>
        /// Transfer files to connected device based on specified protocol.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceLink">The device link.</param>
        /// <param name="files">The transfer files.</param>
        /// <param name="param">The addtional parameters.</param>
        /// <returns>The result of file transfer.</returns>
        TransferResults FileTransfer(string deviceType, string deviceLink, string[] files, string param);

        /// <summary>
        /// Format Removeble(USB stick) device.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="drive">The USB stick drive.</param>
        /// <param name="imagePath">The rescue stick source path.</param>
        /// <param name="rescueStickPath">The rescue stick temporary folder.</param>
        /// <returns>The transfer result.</returns>
        TransferResults RescueStick(string deviceType, string drive, string imagePath, string rescueStickPath);

        /// <summary>
        /// Gets the time from the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <returns>The operation result and device Date time in UTC ticks.</returns>
        Task<(TransferResults result, long dateTimeTicks)> GetRTDateTime(string transferSettings, string hostName);

        /// <summary>
        /// Sets the time on the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <param name="dateTime">The device Date time to set in UTC ticks.</param>
        /// <returns>The transfer status.</returns>
        Task<TransferResults> SetRTDateTime(string transferSettings, string hostName, long dateTime);

        /// <summary>
        /// Gets the Network discovery status from the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <returns>The operation result and Network Discovery Status of the ssh connection.</returns>
        Task<(TransferResults result, bool networkDiscoveryState)> GetNetworkDiscoveryState(string transferSettings, string hostName);

        /// <summary>
        /// Gets the project source file stored on the device.
        /// </summary>
        /// <param name="hostName">The address of the device.</param>
        /// <returns>The operation result and the local file the project source was written to.</returns>
        Task<(TransferResults functionResult, string projectSourceFile)> GetProjectSourceFileAsync(string hostName);

        /// <summary>
        /// Sets the Network discovery status from the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <param name="state">The Network Discovery Status of the ssh connection.</param>
        /// <returns>The transfer status.</returns>
        Task<TransferResults> SetNetworkDiscoveryState(string transferSettings, string hostName, bool state);

        /// <summary>
        /// Gets the remote/remoteops password status from the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <returns>The operation result and password status.</returns>
        Task<(TransferResults result, bool passwordStatus)> GetRemotePasswordState(string transferSettings, string hostName);

        /// <summary>
        /// Sets the remote/remoteops password from the device.
        /// </summary>
        /// <param name="transferSettings">The device transfer settings (e.g. HTTPS,10.248.29.39,80,10.248.25.39,80).</param>
        /// <param name="hostName">The name of the host (can be Windows Common Engineering host or Web Common engineering host).</param>
        /// <param name="password">The remote/remoteops password.</param>
        /// <returns>The transfer status.</returns>
        Task<TransferResults> SetRemotePassword(string transferSettings, string hostName, string password);

        /// <summary>
        /// Cancel the transfer operation.
        /// </summary>
        /// <returns>Boolean indicates whether the operation is successful or not.</returns>
        Boolean Cancel();

        /// <summary>
        /// Prepare the prefix for output messages.
        /// It should append a '\r\n' at the end.
        /// This function is called by MessageBox in utah to prepare a formatted output string.
        /// </summary>
        /// <param name="message">The input message.</param>
        /// <param name="stripCRLF">Strip the CRLF.</param>
        /// <returns>The output message.</returns>
        String PrepareMessage(String message, Boolean stripCRLF);

        /// <summary>
        /// Reset the environment for TransferService.
        /// Clean the flags and temporary variables.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Start setting boot screen in the device.
        /// </summary>
        /// <param name="sourceFile">The source image.</param>
        /// <param name="transferSettings">The transfer settings.</param>
        /// <param name="deviceType">The host device type.</param>
        /// <param name="bootScreenName">The boot screen name to be set.</param>
        /// <param name="hostName">The name of host(Either Common Engineering windows or web host).</param>
        /// <returns>The result of setting boot screen.</returns>
        Task<TransferResults> SetBootScreen(Bitmap sourceFile, string transferSettings, string deviceType, string bootScreenName, string hostName);

        /// <summary>
        /// Start getting boot screen name in the device.
        /// </summary>
        /// <param name="transferSettings">The transfer settings.</param>
        /// <param name="deviceType">The host device type.</param>
        /// <param name="hostName">The name of host(Either Common Engineering windows or web host).</param>
        /// <param name="defaultBootScreenFileName">The default boot screen File name.</param>
        /// <returns>The result and Boot screen name fetched from device.</returns>
        Task<(TransferResults result, string bootScreenName)> GetBootScreen(string transferSettings, string deviceType, string hostName, string defaultBootScreenFileName);

        /// <summary>
        /// Reset boot screen in the device.
        /// </summary>
        /// <param name="transferSettings">The transfer settings.</param>
        /// <param name="deviceType">The host device type.</param>
        /// <param name="hostName">The name of host(Either Common Engineering windows or web host).</param>
        /// <returns>The result of resetting boot screen.</returns>
        Task<TransferResults> ResetBootScreen(string transferSettings, string deviceType, string hostName);

        /// <summary>
        /// Gets the last error message
        /// </summary>
        MultiLanguageString GetLastErrorMessage();

        /// <summary>
        /// Specify whether the transfer event is handled or not
        /// </summary>
        bool IsEventsBound { get; set; }

        /// <summary>
        /// Generates the project characteristics for the given device.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="imagePath">The image path.</param>
        void GenerateProjectCharacteristics(IHmiDevice device, string imagePath);
    }

    /// <summary>
    /// Interface for setting Wireless Module Props but most of the props are dynamic
    /// </summary>
    public class WirelessModuleSetting
    {
        /// <summary>
        /// Gets or sets the module name/type
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("WirelessModule")]
        public string WirelessModuleName { get; set; }

        /// <summary>
        /// Gets or sets wwan enable setting of module
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("DeviceEnable")]
        public bool IsDeviceEnabled { get; set; }

        /// <summary>
        /// Gets or sets custom enum for desired Sim carrier
        /// </summary>
        public int SIMCarrier { get; set; }

        /// <summary>
        /// Gets or sets SIMSerialNum
        /// </summary>
        public string SIMSerialNum { get; set; }

        /// <summary>
        /// Gets or sets custom enum for sim status
        /// </summary>
        public int SIMStatus { get; set; }

        /// <summary>
        /// Gets or sets SIM Password
        /// </summary>
        public string SIMPassword { get; set; }

        /// <summary>
        /// Gets or sets WWan Apn Enable setting of module
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("APNEnable")]
        public bool IsAPNEnabled { get; set; }

        /// <summary>
        /// Gets or sets APN Setting Name
        /// </summary>
        public string APNName { get; set; }

        /// <summary>
        /// Gets or sets APN settings User
        /// </summary>
        public string APNUser { get; set; }

        /// <summary>
        /// Gets or sets APN Setting Password
        /// </summary>
        public string APNPassword { get; set; }

        /// <summary>
        /// Gets or sets WIFI Mode Enabled/Disabled
        /// </summary>
        public string WIFIMode { get; set; }

        /// <summary>
        /// Gets or sets ConnectState
        /// </summary>
        public string ConnectState { get; set; }

        /// <summary>
        /// Gets or sets ConnectedAP
        /// </summary>
        public string ConnectedAP { get; set; }

        /// <summary>
        /// Gets custom object for STA mode ip address
        /// </summary>
        public string STAIPAddress { get; set; }

        /// <summary>
        /// Gets custom object for STA mode subnet mask
        /// </summary>
        public string STAIPMask { get; set; }

        /// <summary>
        /// Gets or sets custom object for STA mode gateway
        /// </summary>
        public string STAIPGateway { get; set; }

        /// <summary>
        /// Gets or sets WiFi DHCP Client Enable
        /// </summary>
        public bool DHCPEnable { get; set; } = true;

        /// <summary>
        /// Gets or sets custom Dns enable flag
        /// </summary>
        public bool DNSEnable { get; set; }

        /// <summary>
        /// Gets or sets Custom field for setting Dns Setting
        /// </summary>
        public string DNSIP { get; set; }

        /// <summary>
        /// Gets or sets custom field for plc access
        /// </summary>
        public bool PLCAccessControl { get; set; }

        /// <summary>
        /// Gets or sets AP mode Name
        /// </summary>
        public string APName { get; set; }

        /// <summary>
        /// Gets or sets encryption mode state
        /// </summary>
        public string APEncryptionMode { get; set; }

        /// <summary>
        /// Gets or sets AP mode password
        /// </summary>
        public string APPassword { get; set; }

        /// <summary>
        /// Gets or sets  AP mode Ip address
        /// </summary>
        public string APIPAddress { get; set; }

        /// <summary>
        /// Gets or sets AP mode subnet mask
        /// </summary>
        public string APIPMask { get; set; }

        /// <summary>
        /// Gets or sets AP mode gateway
        /// </summary>
        public string APIPGateway { get; set; }

        /// <summary>
        /// Gets or sets wan serial number
        /// </summary>
        public string WanSerial { get; set; }

        /// <summary>
        /// Gets or sets wan pin code
        /// </summary>
        public string WanPincode { get; set; }

        /// <summary>
        /// Gets or sets wan mac address
        /// </summary>
        public string WanMacAddr { get; set; }

        /// <summary>
        /// Gets or sets Wan DHCP client enable state
        /// </summary>
        public bool WanDHCPEnable { get; set; }

        /// <summary>
        /// Gets or sets Ip Address on WAN tab
        /// </summary>
        public string WanIPAddress { get; set; }

        /// <summary>
        /// Gets or sets Subnot mask Wan tab
        /// </summary>
        public string WanIPMask { get; set; }

        /// <summary>
        /// Gets or sets the Gateway on WAN tab
        /// </summary>
        public string WanIPGateway { get; set; }

        /// <summary>
        /// Gets or sets DNS Enable flag
        /// </summary>
        public bool WanDnsEnable { get; set; }

        /// <summary>
        /// Gets or sets WAN DNS
        /// </summary>
        public string WanDns { get; set; }

        /// <summary>
        /// Gets or sets VPN Transmission
        /// </summary>
        public bool WanTransmission { get; set; }

        /// <summary>
        /// Gets or sets VPN state
        /// </summary>
        public bool VpnState { get; set; }
    }

    /// <summary>
    /// Vnc settings interface
    /// </summary>
    public class VNCServerSetting
    {
        /// <summary>
        /// Gets or sets a value indicating whether server enable setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("vncEnable")]
        public bool IsEnabledServer { get; set; }

        /// <summary>
        /// Gets or sets the port to be used.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("vncPort")]
        public int ServerPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether tls Enable setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("tlsEnable")]
        public bool IsEnabledTLS { get; set; }

        /// <summary>
        /// Gets or sets whether the operator is allowed to change VNC server settings
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("operatorEnable")]
        public bool IsEnabledOperator { get; set; }

        /// <summary>
        /// Gets or sets password for operator authentication
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("operatorPassword")]
        public string OperatorPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the monitor is allowed to change VNC server settings
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("monitorEnable")]
        public bool IsEnabledMonitor { get; set; }

        /// <summary>
        /// Gets or sets password for monitor authentication
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("monitorPassword")]
        public string MonitorPassword { get; set; }
    }

    /// <summary>
    /// Interface for NTP settings
    /// </summary>
    public class NTPSetting
    {
        /// <summary>
        /// Gets or sets a value indicating whether Server enable setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPServerEnable")]
        public bool NTPServerEnable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Client enable setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPClientEnable")]
        public bool NTPClientEnable { get; set; }

        /// <summary>
        /// Gets or sets NTP Primary server setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPServerName0")]
        public string NTPServerName0 { get; set; }

        /// <summary>
        /// Gets or sets NTP Secondary server setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPServerName1")]
        public string NTPServerName1 { get; set; }

        /// <summary>
        /// Gets or sets NTP Fallback server setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPServerName2")]
        public string NTPServerName2 { get; set; }

        /// <summary>
        /// Gets or sets NTP Lowest precedence  server setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPServerName3")]
        public string NTPServerName3 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Manual update rate setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPUpdateRate")]
        public int NTPUpdateRate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating NTP sever Name Test setting
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPClientTest")]
        public bool NTPClientTest { get; set; }

        /// <summary>
        /// Gets or sets NTP client syncronisation result
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("NTPClientSyncTime")]
        public long NTPClientSyncTime { get; set; }
    }

    /// <summary>
    /// Class NetworkModel to store values from json
    /// </summary>
    public class STANetworkModel
    {
        /// <summary>
        /// Gets or sets frquency
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("frequency")]
        public int Frequency { get; set; }

        /// <summary>
        /// Gets or sets Signal lvel
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("signalLevel")]
        public int SignalLevel { get; set; }

        /// <summary>
        /// Gets or sets the BSSID
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("bssid")]
        public string BssID { get; set; }

        /// <summary>
        /// Gets or sets the network flags
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("flags")]
        public string Flags { get; set; }

        /// <summary>
        /// Gets or sets the network SSID
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("ssid")]
        public string Name { get; set; }

        /// <summary>
        /// Gets a value indicating whether get is password required or not
        /// </summary>
        public bool IsPasswordRequired => !string.IsNullOrEmpty(Flags) && Flags.IndexOf("WPA") > -1;
    }
}
