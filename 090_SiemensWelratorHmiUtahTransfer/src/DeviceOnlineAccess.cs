/*
 * Holds one network device's identity and addressing values, converts them to and from a
 * semicolon-separated key=value string and a Hashtable, and validates edits made to them in a
 * grid. Clone writes the string, splits it into a Hashtable and builds a new object from that
 * table, so only keyed values survive the round trip. DoIsValid checks a single field by name. For
 * the IP address, subnet mask and gateway, it also checks the new value against the object's
 * stored values of the other two through DoVerifyIPMaskGateway. The cell editor clones the row
 * object when editing starts; when editing ends it compares the edited field with that copy and
 * raises a change event for the field's group, while the painter only sets the cell font and
 * invalid background colour.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Class to implement the device online accessible node information.
    /// </summary>
    public class DeviceOnlineAccess : IDeviceOnlineAccess, IPropertyValid
    {
        /// <summary>
        /// Upper bound for the whole station name in ASCII bytes, checked first in
        /// DoVerifyStationName.
        /// </summary>
        private const int STATION_NAME_TOTAL_MAX_LEN = 240;
        /// <summary>
        /// Upper bound for each dot-separated label of the station name.
        /// </summary>
        private const int STATION_NAME_LABEL_MAX_LEN = 63;
        #region Private Members
        /// <summary>
        /// Backing field for LocalGateway; the setter never stores null or empty here.
        /// </summary>
        private string gateway;
        #endregion

        #region public properties

        /// <summary>
        /// The Type of the Station
        /// </summary>
        public string StationType { get; set; }

        /// <summary>
        /// The IP-Address of the station
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// The MAC-Address of the station
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// The name of the station. Max length: 240 chars totally, each label max length: 63 chars
        /// </summary>
        public string StationName { get; set; }

        /// <summary>
        /// The LTSAP
        /// </summary>
        public uint LTSAP { get; set; }

        /// <summary>
        /// The RTSAP
        /// </summary>
        public uint RTSAP { get; set; }

        /// <summary>
        /// The IP-Address of the PC
        /// </summary>
        public string LocalIPAddress { get; set; }

        /// <summary>
        /// The subnet mask of the PC
        /// </summary>
        public string LocalSubnetMask { get; set; }

        /// <summary>
        /// The default router of the PC
        /// </summary>
        public string LocalDefaultRouter { get; set; }

        /// <summary>
        /// The gateway of the PC
        /// </summary>
        public string LocalGateway
        {
            get => this.gateway;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.gateway = "0.0.0.0";
                }
                else
                {
                    this.gateway = value;
                }
            }
        }

        /// <summary>
        /// The firmware version.
        /// </summary>
        public string FWVersion { get; set; }

        /// <summary>
        /// The serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The device type.
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// The MLFB.
        /// </summary>
        public string MLFB { get; set; }

        /// <summary>
        /// The hardware version.
        /// </summary>
        public string HWVersion { get; set; }

        /// <summary>
        /// If the device is online.
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// Gets or sets what network type used.
        /// </summary>
        public NETWORK_TYPE ModeType { get; set; }

        #region Implementation of IDeviceOnlineAccess

        /// <summary>
        /// Communication setting.
        /// </summary>
        public string CommunicationSetting { get; set; }

        /// <summary>
        /// Gets or sets the DNS address
        /// </summary>
        public string LocalDNSAddress { get; set; }

        /// <summary>
        /// Gets or sets the DHCP Client ID
        /// </summary>
        public string DHCPClientID { get; set; }

        #endregion
        #endregion

        #region public methods
        /// <summary>
        /// This function converts a string representation to a Hashtable.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static Hashtable ConvertToHashTable(string device)
        {
            // Parses text of the form "key=value;key=value;"; the trailing separator yields an
            // empty item, which the check below drops.
            string[] items = device.Split(';');
            Hashtable hashTable = new Hashtable();
            foreach (string item in items)
            {
                string[] pair = item.Split('=');
                // Items with no '=', more than one '=' or an empty key are skipped, and a repeated
                // key keeps its last value. An item such as "Station_Name=" stores an empty
                // string, so a property that was null comes back as "" after a round trip.
                if (!string.IsNullOrEmpty(pair[0]) && pair.Length == 2)
                {
                    hashTable[pair[0]] = pair[1];
                }
            }

            return hashTable;
        }

        /// <summary>
        /// This function convert the IDeviceOnlineAccess to a string representation.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string ConvertToString(IDeviceOnlineAccess device)
        {
            // Writes each serialized property as Key=Value followed by ';', and a null value
            // leaves nothing after '='. LocalIPAddress, Online, ModeType and CommunicationSetting
            // get no key, so Clone cannot carry them over.
            StringBuilder sb = new StringBuilder();
            sb.Append($"Station_Name={device.StationName};");
            sb.Append($"IP_Address={device.IPAddress?.ToString()};");
            sb.Append($"Local_SubnetMask={device.LocalSubnetMask};");
            sb.Append($"MAC_Address={device.MACAddress};");
            sb.Append($"Station_Type={device.StationType};");
            sb.Append($"Local_Gateway={device.LocalGateway};");
            sb.Append($"Local_DNSAddress={device.LocalDNSAddress};");
            // The TSAPs are written as plain decimal digits, which Convert.ToUInt32 in
            // CreateOnlineAccess reads back.
            sb.Append($"LTSAP={device.LTSAP};");
            sb.Append($"RTSAP={device.RTSAP};");
            sb.Append($"Local_Defaultrouter={device.LocalDefaultRouter};");
            sb.Append($"FW_Version={device.FWVersion};");
            sb.Append($"Serial_Number={device.SerialNumber};");
            sb.Append($"Device_Type={device.DeviceType};");
            sb.Append($"HW_Version={device.HWVersion};");
            sb.Append($"MLFB={device.MLFB};");
            // This key is written as "DHCP_CLIENTID"; CreateOnlineAccess reads that spelling as
            // well as "DHCP_ClientID", so the client ID survives Clone.
            sb.Append($"DHCP_CLIENTID={device.DHCPClientID};");
            return sb.ToString();
        }

        /// <summary>
        /// This function convert the IDeviceOnlineAccess to a Hashtable.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static Hashtable ConvertAccessToHashTable(IDeviceOnlineAccess device)
        {
            // The keys in the resulting table are the ones CreateOnlineAccess reads.
            return ConvertToHashTable(ConvertToString(device));
        }

        /// <summary>
        /// This function clone the IDeviceOnlineAccess to another IDeviceOnlineAccess.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IDeviceOnlineAccess Clone(IDeviceOnlineAccess source)
        {
            // Builds a new DeviceOnlineAccess from the serialized form. LocalIPAddress is filled
            // from IPAddress, DeviceType goes through ConvertDeviceTypeForDisplay again, and the
            // unserialized properties keep their defaults. Returns null if construction throws.
            return CreateOnlineAccess(ConvertAccessToHashTable(source));
        }

#endregion

        #region Interface IDeviceOnlineAccess
        /// <summary>
        /// This function creates a DeviceOnlineAccess.
        /// </summary>
        /// <param name="hashtable"></param>
        public static IDeviceOnlineAccess CreateOnlineAccess(Hashtable hashtable)
        {
            // Stays null if any initializer throws, for example Convert.ToUInt32 on a non-numeric
            // or negative LTSAP, so callers get null rather than an exception.
            DeviceOnlineAccess deviceOnlineAccess = null;
            try
            {
                // A missing key gives null for string properties and 0 for the TSAPs.
                // LocalIPAddress reads the same IP_Address key as IPAddress.
                deviceOnlineAccess = new DeviceOnlineAccess()
                {
                    StationType = hashtable["Station_Type"]?.ToString(),
                    IPAddress = hashtable["IP_Address"]?.ToString(),
                    MACAddress = hashtable["MAC_Address"]?.ToString(),
                    StationName = hashtable["Station_Name"]?.ToString(),
                    LTSAP = Convert.ToUInt32(hashtable["LTSAP"] ?? 0),
                    RTSAP = Convert.ToUInt32(hashtable["RTSAP"] ?? 0),
                    LocalIPAddress = hashtable["IP_Address"]?.ToString(),
                    LocalSubnetMask = hashtable["Local_SubnetMask"]?.ToString(),
                    LocalDefaultRouter = hashtable["Local_Defaultrouter"]?.ToString(),
                    LocalGateway = hashtable["Local_Gateway"]?.ToString(),
                    FWVersion = hashtable["FW_Version"]?.ToString(),
                    DeviceType = DeviceTypeInfoHelper.ConvertDeviceTypeForDisplay(hashtable["Device_Type"]?.ToString()),
                    SerialNumber = hashtable["Serial_Number"]?.ToString(),
                    HWVersion = hashtable["HW_Version"]?.ToString(),
                    MLFB = hashtable["MLFB"]?.ToString(),
                    LocalDNSAddress = hashtable["Local_DNSAddress"]?.ToString(),
                    DHCPClientID = (hashtable["DHCP_ClientID"] ?? hashtable["DHCP_CLIENTID"])?.ToString()
                };
            }
            catch (Exception)
            {
            }

            return deviceOnlineAccess;
        }

        #endregion

        #region Implementation of IPropertyValid

        /// <summary>
        /// GetPropertyValue
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object GetPropertyValue(string propertyName)
        {
            // Looks the property up by name through TypeDescriptor; an unknown name yields null
            // instead of throwing.
            PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this)[propertyName];
            object value = null;
            if (propertyDescriptor != null)
            {
                value = propertyDescriptor.GetValue(this);
            }
            return value;
        }

        /// <summary>
        /// Check whether the input value valid or not.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="valueToValidate"></param>
        /// <param name="isReasonRequired"></param>
        /// <param name="invalidReason"></param>
        /// <returns></returns>
        public virtual bool DoIsValid(string propertyName, object valueToValidate, bool isReasonRequired, out MultiLanguageStringData invalidReason)
        {
            // Unlisted property names always pass. invalidReason is set to a resource key for the
            // message, or stays null when the value is valid. For the three address fields the
            // check uses the stored values of the other two, so a value that fits the current mask
            // can fail once the mask changes.
            bool isValid = true;
            invalidReason = null;
            switch (propertyName)
            {
                case "StationName":
                    // Station name rules live in DoVerifyStationName.
                    isValid = this.DoVerifyStationName(valueToValidate.ToString());
                    if (!isValid)
                    {
                        invalidReason = new MultiLanguageStringData("stationNameInvalid.Text", typeof(DeviceOnlineAccess));
                    }

                    break;
                case "IPAddress":
                    bool ipAddressValid;
                    if (System.Net.IPAddress.TryParse(valueToValidate.ToString(), out IPAddress ipAddress))
                    {
                        ipAddressValid = this.IsIpValidForVersion(this.FWVersion, ipAddress.ToString());
                    }
                    else
                    {
                        ipAddressValid = false;
                    }

                    isValid = ipAddressValid;
                    if (isValid)
                    {
                        // Only a well-formed address reaches the cross-check. A failure there
                        // reports the combined mask/gateway message, not the address message.
                        isValid = this.DoVerifyIPMaskGateway(this.GetPropertyValue("LocalSubnetMask")?.ToString(), this.GetPropertyValue("LocalGateway")?.ToString(), ipAddress.ToString());
                        invalidReason = !isValid ? new MultiLanguageStringData("iPMaskGatewayInvalid.Text", typeof(DeviceOnlineAccess)) : null;
                    }
                    else
                    {
                        invalidReason = new MultiLanguageStringData("ipAddressInvalid.Text", typeof(DeviceOnlineAccess));
                    }

                    break;
                case "LocalSubnetMask":
                    string subnetMask = valueToValidate.ToString();
                    isValid = Regex.IsMatch(subnetMask, @"^((128|192)|2(24|4[08]|5[245]))(\.(0|(128|192)|2((24)|(4[08])|(5[245])))){3}$");
                    if (isValid)
                    {
                        isValid = this.DoVerifyIPMaskGateway(subnetMask, this.GetPropertyValue("LocalGateway")?.ToString(), this.GetPropertyValue("IPAddress")?.ToString());
                        invalidReason = !isValid ? new MultiLanguageStringData("iPMaskGatewayInvalid.Text", typeof(DeviceOnlineAccess)) : null;
                    }
                    else
                    {
                        invalidReason = new MultiLanguageStringData("maskAddressInvalid.Text", typeof(DeviceOnlineAccess));
                    }

                    break;
                case "LocalGateway":
                    string gatewayStr = string.Empty;
                    if (valueToValidate == null || string.IsNullOrEmpty(valueToValidate.ToString()))
                    {
                        gatewayStr = "0.0.0.0";
                    }
                    else
                    {
                        gatewayStr = valueToValidate.ToString();
                    }

                    isValid = System.Net.IPAddress.TryParse(gatewayStr, out IPAddress gateway);
                    if (isValid)
                    {
                        isValid = this.DoVerifyIPMaskGateway(this.GetPropertyValue("LocalSubnetMask")?.ToString(), gateway.ToString(), this.GetPropertyValue("IPAddress")?.ToString());
                        invalidReason = !isValid ? new MultiLanguageStringData("iPMaskGatewayInvalid.Text", typeof(DeviceOnlineAccess)) : null;
                    }
                    else
                    {
                        invalidReason = new MultiLanguageStringData("gatwayInvalid.Text", typeof(DeviceOnlineAccess));
                    }

                    break;
                case "LocalDNSAddress":
                    // Accepts dotted decimal IPv4 with each octet from 0 to 255: an octet of 255
                    // passes and 256 fails. An empty value fails.
                    string ipv4Pattern = @"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";
                    isValid = Regex.IsMatch(valueToValidate.ToString(), ipv4Pattern);
                    if (!isValid)
                    {
                        invalidReason = new MultiLanguageStringData("dnsAddressInvalid.Text", typeof(DeviceOnlineAccess));
                    }

                    break;
                default:
                    isValid = true;
                    break;
            }

            return isValid;
        }

        private bool DoVerifyIPMaskGateway(string mask, string gatewayStr, string ipStr)
        {
            if (string.IsNullOrWhiteSpace(mask) || string.IsNullOrWhiteSpace(ipStr))
            {
                return false;
            }

            // An empty gateway means "no gateway", as in the LocalGateway setter.
            if (string.IsNullOrEmpty(gatewayStr))
            {
                gatewayStr = "0.0.0.0";
            }

            string subnetPattern = @"^((128|192)|2(24|4[08]|5[245]))(\.(0|(128|192)|2((24)|(4[08])|(5[245])))){3}$";
            if (System.Net.IPAddress.TryParse(gatewayStr, out IPAddress gateway) &&
                System.Net.IPAddress.TryParse(ipStr, out IPAddress ip) &&
                Regex.IsMatch(mask, subnetPattern))
            {
                // try to verify input ip address and fw version.
                if (!this.IsIpValidForVersion(this.FWVersion, ip.ToString()))
                {
                    return false;
                }

                // With no gateway there is nothing to compare, so the subnet check is skipped.
                if (gateway.ToString().Equals("0.0.0.0"))
                {
                    return true;
                }

                // compare the network of the gateway ip network and ip
                string[] maskParts = mask.Split('.');
                // Splits the raw strings, not the parsed addresses. Text that TryParse accepts but
                // that is not four dotted decimals, such as IPv6, then fails the length or
                // int.TryParse checks below.
                string[] gatewayParts = gatewayStr.Split('.');
                string[] ipParts = ipStr.Split('.');

                if ((maskParts.Length != gatewayParts.Length) || (gatewayParts.Length != ipParts.Length) || (ipParts.Length != maskParts.Length))
                {
                    return false;
                }

                for (int j = 0; j < maskParts.Length; j++)
                {
                    if (!int.TryParse(gatewayParts[j], out int gatewayNum) || !int.TryParse(maskParts[j], out int maskNum) || !int.TryParse(ipParts[j], out int ipNum))
                    {
                        return false;
                    }

                    if ((gatewayNum & maskNum) != (ipNum & maskNum))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private bool DoVerifyStationName(string input)
        {
            // Applies hostname-style rules: total length, not an IPv4-shaped name, and no '#'.
            // Each dot-separated label must be non-blank, start with a-z, end with a-z or 0-9, and
            // be at most 63 characters. The first label also may not be port-NNN or
            // port-NNN-NNNNN, and any exception counts as invalid.
            bool isValid = true;

            // whether the whole length is too long
            if (Encoding.ASCII.GetByteCount(input) > DeviceOnlineAccess.STATION_NAME_TOTAL_MAX_LEN)
            {
                return false;
            }

            // whether the input is an ip address.
            string ipPattern = @"^(([1-9]\d{0,2}|0)\.){3}([1-9]\d{0,2}|0)$";
            // Refuses four dotted groups of one to three digits with no leading zero, including
            // values above 255 such as 999.1.1.1.
            if (Regex.IsMatch(input, ipPattern))
            {
                return false;
            }

            // contains # not allowed
            if (input.Contains("#"))
            {
                return false;
            }

            // A leading, trailing or doubled dot produces an empty label here, which fails the
            // blank check.
            string[] stationNameDivideList = input.Split('.');
            for (int i = 0; i < stationNameDivideList.Length; i++)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(stationNameDivideList[i]))
                    {
                        return false;
                    }

                    // Lower case only: "plc" passes, "Plc" and "1plc" fail. A one-character label
                    // is checked as both its first and its last character.
                    if (!Regex.IsMatch(stationNameDivideList[i].Substring(0, 1), "^[a-z]$"))
                    {
                        return false;
                    }

                    if (!Regex.IsMatch(stationNameDivideList[i].Substring(stationNameDivideList[i].Length - 1, 1), "^[a-z0-9]$"))
                    {
                        return false;
                    }

                    if (Encoding.ASCII.GetByteCount(stationNameDivideList[i]) > DeviceOnlineAccess.STATION_NAME_LABEL_MAX_LEN)
                    {
                        return false;
                    }

                    if (i == 0)
                    {
                        // the formats port-xxx and port-xxx-xxxxx are not accepted
                        int index = stationNameDivideList[i].IndexOf("port-");
                        if (index == 0)
                        {
                            // Trace: "port-123" has length 8 = 5+3 and tail "123", so it is
                            // refused, while "port-12a" passes. Length 14 = 5+9 covers the
                            // "port-123-45678" form.
                            if ((index + 5) + 3 == stationNameDivideList[i].Length)
                            {
                                isValid = !Regex.IsMatch(stationNameDivideList[i].Substring(5), @"^(\d){3}$");
                            }
                            else if (stationNameDivideList[i].Length == (index + 5) + 9)
                            {
                                isValid = !Regex.IsMatch(stationNameDivideList[i].Substring(5), @"^(\d){3}-(\d){5}$");
                            }
                            else
                            {
                                isValid = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                // Only the first label can clear isValid, so the loop stops after it in that case;
                // every other rule returns directly.
                if (!isValid)
                {
                    break;
                }
            }

            return isValid;

        }

        private bool IsIpValidForVersion(string fwVersion, string ip)
        {
            if (string.IsNullOrEmpty(fwVersion))
            {
                return true;
            }

            // 0.0.0.0 is valid form in version prior to 5.0.
            string oldIpBase = "0.0.0.0";

            Version fwDeviceVersion;
            Version maxFwVersion = new Version("5.0.0.0");
            // && binds before ||, so this reads: (version parses and is below 5.0) or the address
            // is not 0.0.0.0.
            return Version.TryParse(fwVersion, out fwDeviceVersion) && !(fwDeviceVersion >= maxFwVersion) || !ip.Equals(oldIpBase);
        }

        /// <summary>
        /// GetUserInputConstraints
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        IUserInputConstraints IPropertyValid.GetUserInputConstraints(string propertyName)
            {
                // No input constraints are offered; checking happens only through DoIsValid.
                return null;
            }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="valueToValidate"></param>
        /// <param name="invalidReason"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        bool IPropertyValid.IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
            {
                // Routes to DoIsValid with the candidate value given by the caller.
                return this.DoIsValid(propertyName, valueToValidate, true, out invalidReason);
            }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="valueToValidate"></param>
        /// <param name="invalidReason"></param>
        /// <returns></returns>
        bool IPropertyValid.IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason)
            {
                return this.DoIsValid(propertyName, valueToValidate, true, out invalidReason);
            }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="valueToValidate"></param>
        /// <returns></returns>
        bool IPropertyValid.IsValid(string propertyName, object valueToValidate)
            {
                MultiLanguageStringData invalidReason = null;
                return this.DoIsValid(propertyName, valueToValidate, false, out invalidReason);
            }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="invalidReason"></param>
        /// <returns></returns>
        bool IPropertyValid.IsValid(string propertyName, out MultiLanguageStringData invalidReason)
            {
                // Validates the value currently stored in the property, read through
                // GetPropertyValue.
                return this.DoIsValid(propertyName, this.GetPropertyValue(propertyName), true, out invalidReason);
            }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        bool IPropertyValid.IsValid(string propertyName)
            {
                MultiLanguageStringData invalidReason = null;
                return this.DoIsValid(propertyName, this.GetPropertyValue(propertyName), true, out invalidReason);
            }
        #endregion
    }

    /// <summary>Editor for device online access cells</summary>
    public class DeviceOnlineAccessCellEditor : UITypeCellEditor
    {
        private readonly IContext context;

        /// <summary>
        /// Snapshot of the row object taken when editing starts, which OnEditTerminated compares
        /// against. It is null when the row holds no DeviceOnlineAccess or the clone failed.
        /// </summary>
        public IDeviceOnlineAccess OriginData { get; set; }

        public event DeviceStationNameChangedEventHandler DeviceStationNameChangedEvent;

        public event DeviceNetworkParamsChangedEventHandler DeviceNetworkParamsChangedEvent;

        /// <summary>
        /// Raised when the LocalDNSAddress column changes, and carries the same argument type as
        /// the station name event.
        /// </summary>
        public event DeviceDHCPClientIDChangedEventHandler DeviceDHCPClientIDChangedEvent;

        /// <summary>
        /// Carries the row's station name and DNS address plus the row object; RollBackFlag is
        /// false unless the constructor is told otherwise.
        /// </summary>
        public class DeviceStationNameChangedEventArgs : EventArgs
        {
            public string StationName { get; }

            public string LocalDNSAddress { get; }

            public object ReferringObject { get; set; }

            public bool RollBackFlag { get; }

            public DeviceStationNameChangedEventArgs(string stationName, string localDNSAddress, object referringObject, bool rollBack = false)
            {
                StationName = stationName;
                LocalDNSAddress = localDNSAddress;
                ReferringObject = referringObject;
                RollBackFlag = rollBack;
            }
        }

        /// <summary>
        /// Carries all three current address values together with the row object.
        /// </summary>
        public class DeviceNetworkParamsChangedEventArgs : EventArgs
        {
            public string IPAddress { get; }

            public string Gateway { get; }

            public string SubnetMask { get; }

            public object ReferringObject { get; set; }

            public bool RollBackFlag { get; }

            public DeviceNetworkParamsChangedEventArgs(
              string ipAddress, string gateway, string mask, object referringObject, bool rollBack = false)
            {
                IPAddress = ipAddress;
                Gateway = gateway;
                SubnetMask = mask;
                ReferringObject = referringObject;
                RollBackFlag = rollBack;
            }
        }

        public delegate void DeviceStationNameChangedEventHandler(object sender, DeviceStationNameChangedEventArgs e);

        public delegate void DeviceNetworkParamsChangedEventHandler(object sender, DeviceNetworkParamsChangedEventArgs e);

        public delegate void DeviceDHCPClientIDChangedEventHandler(object sender, DeviceStationNameChangedEventArgs e);

        public DeviceOnlineAccessCellEditor(IContext context, object prototype, string memberName)
          : base(context, prototype, memberName)
        {
            this.context = context;
        }

        protected override void DoInitializeComponents()
        {
            ((Control)this.UITypeControl).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
        }

        protected override void DoEdit(object sender, CellEditEventArgs e)
        {
            // Reset first so that a snapshot from an earlier edit is never compared against a
            // different row.
            this.OriginData = null;

            if (this.AssociatedCell.CellData.Content.ReferringObject is DeviceOnlineAccess network)
            {
                // Clone returns a new object, so edits to the row object during the edit do not
                // reach the snapshot.
                this.OriginData = DeviceOnlineAccess.Clone(network);
            }

            // The snapshot is taken before the base class starts the edit.
            base.DoEdit(sender, e);
        }

        public override void OnEditTerminated()
        {
            // Base termination runs first, and the row object is read afterwards.
            base.OnEditTerminated();
            if (this.AssociatedCell.CellData.Content.ReferringObject is DeviceOnlineAccess devicesStatus)
            {
                CellDescription cell = this.AssociatedCell.CellData;
                string columnName = cell.Content.MemberName;
                string currentValue = devicesStatus.GetPropertyValue(columnName).ToString();
                if (cell.CellRestriction == CellDescription.CellRestrictions.Editable && !string.Equals(currentValue, ((DeviceOnlineAccess)this.OriginData)?.GetPropertyValue(columnName)?.ToString()))
                {
                    switch (columnName)
                    {
                        case "StationName":
                            this.DeviceStationNameChangedEvent?.Invoke(this, new DeviceStationNameChangedEventArgs(devicesStatus.StationName, devicesStatus.LocalDNSAddress, this.AssociatedCell.CellData.Content.ReferringObject));
                            break;
                        case "LocalDNSAddress":
                            this.DeviceDHCPClientIDChangedEvent?.Invoke(this, new DeviceStationNameChangedEventArgs(devicesStatus.StationName, devicesStatus.LocalDNSAddress, this.AssociatedCell.CellData.Content.ReferringObject));
                            break;
                        case "IPAddress":
                        case "LocalSubnetMask":
                        case "LocalGateway":
                            // Any of the three address fields raises one event carrying all three
                            // current values, so a handler gets the full set.
                            this.DeviceNetworkParamsChangedEvent?.Invoke(this, new DeviceNetworkParamsChangedEventArgs(devicesStatus.IPAddress, devicesStatus.LocalGateway, devicesStatus.LocalSubnetMask, this.AssociatedCell.CellData.Content.ReferringObject));
                            break;
                        default:
                            break;
                    }
                }

                // Refreshes the grid after every terminated edit on a DeviceOnlineAccess row,
                // whether or not a value changed.
                this.AssociatedGrid.Refresh();
            }
        }
    }

    /// <summary>
    /// Cell painter for device online access cells.
    /// </summary>
    public class DeviceOnlineAccessCellPainter : UITypeCellPainter
    {
      private System.Drawing.Font cellFont;

      /// <summary>
      /// Built with no context, prototype or member name; only the invalid-cell background colour
      /// is set here.
      /// </summary>
      public DeviceOnlineAccessCellPainter()
        : base((IContext) null, (object) null, string.Empty)
      {
            this.InvalidBackColor = Colors.InputFieldInvalidBackground;
      }

      public override System.Drawing.Graphics OnPaint(
        object sender,
        CellPaintEventArgs e)
      {
        if (this.AssociatedCell != null)
        {
            // One Font is made once and reused on every paint while a cell is attached.
            this.Font = this.cellFont ?? (this.cellFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f));
        }

        return base.OnPaint(sender, e);
      }
    }
}
