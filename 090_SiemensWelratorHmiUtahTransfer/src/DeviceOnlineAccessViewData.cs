/*
 * Builds the grid model for a list of devices: ten columns bound to device properties, one row per
 * device in the filtered list, and a separate cache of clones of every device in the full list.
 * The filtered devices themselves are the row objects that cell edits change. The cache changes
 * only when UpdateCaches is given a device whose MAC address matches a cached entry.
 * CellDescriptionFactory makes the identity columns read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Filtering;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>Grid view data for device online access entries</summary>
    public class DeviceOnlineAccessViewData : ViewData
    {
        /// <summary>
        /// Clones of the full device list, made in the constructor and matched by MACAddress in the
        /// update methods.
        /// </summary>
        public List<IDeviceOnlineAccess> CachedData { get; set; }

        public List<IDeviceOnlineAccess> DisplayedData { get; set; }

        public DeviceOnlineAccessViewData(IList<IDeviceOnlineAccess> devicesList, IList<IDeviceOnlineAccess> devicesFilteredList)
            : base()
        {
            CachedData = new List<IDeviceOnlineAccess>();
            // Null when the filtered list is not a List<IDeviceOnlineAccess>, because the as cast
            // yields null instead of converting.
            DisplayedData = devicesFilteredList as List<IDeviceOnlineAccess>;
            // The first argument is the column identifier tested in CellDescriptionFactory and the
            // second the bound property, so the SubnetMask column shows LocalSubnetMask.
            this.AddColumn("StationName", "StationName", null, 0);
            this.AddColumn("DeviceType", "DeviceType", null, 1);
            this.AddColumn("FWVersion", "FWVersion", null, 2);
            this.AddColumn("IPAddress", "IPAddress", null, 3);
            this.AddColumn("MACAddress", "MACAddress", null, 4);
            this.AddColumn("SubnetMask", "LocalSubnetMask", null, 5);
            this.AddColumn("Gateway", "LocalGateway", null, 6);
            this.AddColumn("DNSAddress", "LocalDNSAddress", null, 7);
            this.AddColumn("SerialNumber", "SerialNumber", null, 8);
            this.AddColumn("MLFB", "MLFB", null, 9);
            CreationHints creationHints = new CreationHints(null, false, false);
            foreach (IDeviceOnlineAccess devices in devicesFilteredList)
            {
                object devices1 = devices;
                // Each filtered device is appended at the bottom and used as its own row key.
                this.InsertRow((object)AreaDescription.BottomRow, true, devices1, creationHints);
                ArrayList assocCellList = (ArrayList)this.RowCellAssoc[devices1];
                // Appends the device to the row's cell list once per column.
                foreach (object obj in this.ColumnCellAssoc.Values)
                {
                    _ = (CellDescription)obj;
                    assocCellList.Add((object)devices);
                }
            }

            foreach (var device in devicesList)
            {
                // The cache holds clones, so grid edits to row objects do not reach it; a device
                // whose clone fails adds a null entry.
                this.CachedData.Add(DeviceOnlineAccess.Clone(device));
            }
        }

        public override CellDescription CellDescriptionFactory(
          ObjectAttribute objAttribute,
          ItemHashtable itemHash,
          string colIdent,
          object rowIdent)
        {
            CellDescription cellDescription = (CellDescription)new DeviceOnlineAccessCellDescription(objAttribute, itemHash);
            // The five identity columns are forced read-only; only name and address columns stay
            // editable.
            if (colIdent == "DeviceType" || colIdent == "FWVersion" || colIdent == "MACAddress" || colIdent == "SerialNumber" || colIdent == "MLFB")
            {
                cellDescription.CellRestriction = CellDescription.CellRestrictions.ForceNotEditable;
            }
            return cellDescription;
        }

        /// <summary>
        /// Mode 0 copies station name and DNS address, mode 1 copies network parameters, and any
        /// other mode does nothing.
        /// </summary>
        public void UpdateCaches(int mode, IDeviceOnlineAccess device)
        {
            switch (mode)
            {
                case 0:
                    this.UpdateCachesStationName(device);
                    break;
                case 1:
                    this.UpdateCachesNetworkParams(device);
                    break;
                default:
                    break;
            }
        }

        private void UpdateCachesStationName(IDeviceOnlineAccess updatedDevice)
        {
            try
            {
                // Updates the first cached entry with the same MAC address. No match leaves the
                // cache unchanged, and any exception is logged rather than thrown.
                var active = CachedData.Where(x => x.MACAddress.Equals(updatedDevice.MACAddress)).FirstOrDefault();
                if (active != null)
                {
                    active.StationName = updatedDevice.StationName;
                    active.LocalDNSAddress = updatedDevice.LocalDNSAddress;
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this, OutputChannels.ERR, 9, MessageLevels.Error, String.Empty, String.Empty, ex, String.Empty, null, null);
            }
        }

        private void UpdateCachesNetworkParams(IDeviceOnlineAccess updatedDevice)
        {
            try
            {
                var active = CachedData.Where(x => x.MACAddress.Equals(updatedDevice.MACAddress)).FirstOrDefault();
                if (active != null)
                {
                    active.IPAddress = updatedDevice.IPAddress;
                    active.LocalIPAddress = updatedDevice.LocalIPAddress;
                    active.LocalSubnetMask = updatedDevice.LocalSubnetMask;
                    active.LocalGateway = updatedDevice.LocalGateway;
                    // The default router is set from the gateway, not from the incoming default
                    // router.
                    active.LocalDefaultRouter = updatedDevice.LocalGateway;
                    // Identity fields are copied only when the update carries a firmware version,
                    // so an update without one keeps the cached values.
                    if (!string.IsNullOrEmpty(updatedDevice.FWVersion))
                    {
                        active.FWVersion = updatedDevice.FWVersion;
                        active.DeviceType = updatedDevice.DeviceType;
                        active.SerialNumber = updatedDevice.SerialNumber;
                        active.MLFB = updatedDevice.MLFB;
                        active.HWVersion = updatedDevice.HWVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this, OutputChannels.ERR, 9, MessageLevels.Error, String.Empty, String.Empty, ex, String.Empty, null, null);
            }
        }
    }
}
