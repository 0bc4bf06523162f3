/*
 * Turns a device type's capability string into bool flags, and turns those flags into a list of
 * AppTransferAction values. LoadDeviceCaps gets the device type proxy through the application's
 * IDeviceTypeService and sets the flags from its Transfer_ProSaveCaps property. GetAction then
 * reflects over the instance's public properties and parses the name of each true one as an enum
 * member. Load the flags, or set them directly, before calling GetAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Capability flags for one device type. Every bool property here is mapped by name onto
    /// AppTransferAction in GetAction, so a new bool property needs an enum member of the
    /// same name.
    /// </summary>
    public class TransferDeviceCaps
    {
        #region member

        public bool Backup { get; set; }
        public bool Restore { get; set; }
        /// <summary>
        /// LoadDeviceCaps does not set this flag, so it keeps whatever value a caller assigns.
        /// </summary>
        public bool Options { get; set; }
        public bool OSUpdate { get; set; }
        public bool DateTimeSetting { get; set; }
        public bool StartupScreenSetting { get; set; }
        public bool IdentifyDevice { get; set; }
        public bool RemoteSecurity { get; set; }
        public bool WirelessSetting { get; set; }
        public bool VNCServerSetting { get; set; }
        public bool NTPSetting { get; set; }
        /// <summary>
        /// 載入設定
        /// </summary>
        /// <param name="selectedType"></param>
        public void LoadDeviceCaps(System.Type selectedType)
        {
            // If the service, the proxy or the property read is missing or fails, no flag changes,
            // so values from an earlier load or from callers stay in place.
            IDeviceTypeService deviceTypeService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            //get support action if the device type service is available
            if (deviceTypeService is not null)
            {
                IPropertyAccess proxy = deviceTypeService.GetDeviceTypeProxy(selectedType);
                if (proxy is not null)
                {
                    string proSaveCaps = (string)proxy.GetProperty("Transfer_ProSaveCaps", out PropertyResults pResult);
                    if (pResult == PropertyResults.Success)
                    {
                        // Matching is by substring after upper-casing, so case and separators
                        // don't matter. For example, "Backup;OSUpdate" sets Backup and OSUpdate
                        // and clears the other eight flags handled here.
                        proSaveCaps = proSaveCaps.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                        Backup = proSaveCaps.IndexOf("BACKUP") > -1;
                        Restore = proSaveCaps.IndexOf("RESTORE") > -1;
                        OSUpdate = proSaveCaps.IndexOf("OSUPDATE") > -1;
                        DateTimeSetting = proSaveCaps.IndexOf("DATETIMESETTING") > -1;
                        StartupScreenSetting = proSaveCaps.IndexOf("STARTUPSCREENSETTING") > -1;
                        IdentifyDevice = proSaveCaps.IndexOf("IDENTIFYDEVICE") > -1;
                        RemoteSecurity = proSaveCaps.IndexOf("REMOTESECURITY") > -1;
                        WirelessSetting = proSaveCaps.IndexOf("WIRELESSSETTING") > -1;
                        VNCServerSetting = proSaveCaps.IndexOf("VNCSERVERSETTING") > -1;
                        NTPSetting = proSaveCaps.IndexOf("NTPSETTING") > -1;
                    }
                }
            }
        }

        /// <summary>
        /// To collect all properties indicating action 
        /// </summary>
        /// <returns></returns>
        public List<AppTransferAction> GetAction()
        {
            // Every public property is cast to bool, so adding a non-bool public property throws
            // InvalidCastException. A true property whose name has no AppTransferAction member
            // makes Enum.Parse throw ArgumentException. The list order follows GetProperties,
            // which does not promise declaration order.
            var props = GetType().GetProperties().Where(x => (bool)x.GetValue(this)).Select(m => m.Name).ToArray();
            List<AppTransferAction> collection = new List<AppTransferAction>();
            foreach (var item in props)
            {
                AppTransferAction action = (AppTransferAction)Enum.Parse(typeof(AppTransferAction), item);
                collection.Add(action);
            }
            return collection;

        }
        #endregion
    }
}
