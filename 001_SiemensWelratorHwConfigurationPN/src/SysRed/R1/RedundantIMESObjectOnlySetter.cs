/*
 * Sets or clears bit 0x10000 in the DeviceItemFeatures attribute of the IO device connectors under
 * a head module's interfaces, and uses the redundant IM device for the position lookups. Reset
 * works on the partner of the given head module: the first connector there gets the bit cleared
 * and every other connector gets it set. Set puts the bit on every connector under the Right
 * position. The device must already be initialised; otherwise its lookups return None or null and
 * both methods leave everything unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    internal class RedundantIMESObjectOnlySetter
    {
        private readonly ICoreObject m_Headmodule;
        private readonly IRedundantIMDevice m_RedundantIMDevice;

        /// <summary>
        /// Both delegates work on the features widened to long. Example: features 0x3 becomes
        /// 0x10003 when set and stays 0x3 when cleared.
        /// </summary>
        private readonly Func<DeviceItemFeatures, long> m_SetESObjectOnlyFlag = 
            features => (long)features | 0x10000L;

        private readonly Func<DeviceItemFeatures, long> m_ClearESObjectOnlyFlag = 
            features => (long)features & ~0x10000L;

        internal RedundantIMESObjectOnlySetter(ICoreObject headmodule, IRedundantIMDevice redundantIMDevice)
        {
            m_Headmodule = headmodule;
            m_RedundantIMDevice = redundantIMDevice;
        }

        internal void Reset()
        {
            // Only a Left or Right head module has a partner position; None means nothing is
            // changed.
            HeadModulePosition redundantPartnerPos = GetRedundantPartnerPositionOf(m_RedundantIMDevice.PositionOf(m_Headmodule));
            if (redundantPartnerPos != HeadModulePosition.None)
            {
                IEnumerable<ICoreObject> ioDevices = m_RedundantIMDevice.IODeviceConnectorsOf(redundantPartnerPos);
                if (ioDevices != null)
                {
                    // Take(1) and Skip(1) read the same list, so each connector is adjusted
                    // exactly once and the first one is the only one cleared.
                    this.AdjustDeviceItemFeatures(m_ClearESObjectOnlyFlag, 
                        ioDevices.Take(1));
                    this.AdjustDeviceItemFeatures(m_SetESObjectOnlyFlag, 
                        ioDevices.Skip(1));
                }
            }
        }

        internal void Set()
        {
            IEnumerable<ICoreObject> connectors = m_RedundantIMDevice.IODeviceConnectorsOf(HeadModulePosition.Right);
            if (connectors != null)
            {
                AdjustDeviceItemFeatures(m_SetESObjectOnlyFlag, connectors);
            }

        }

        /// <summary>
        /// Any value other than Left or Right, None included, maps to None.
        /// </summary>
        internal HeadModulePosition GetRedundantPartnerPositionOf(HeadModulePosition somePosition)
        {
            switch (somePosition)
            {
                case HeadModulePosition.Left:
                    return HeadModulePosition.Right;
                case HeadModulePosition.Right:
                    return HeadModulePosition.Left;
            }
            return HeadModulePosition.None;
        }

        private void AdjustDeviceItemFeatures(Func<DeviceItemFeatures, long> adjustFlags, 
            IEnumerable<ICoreObject> ioDeviceConnectors)
        {
            foreach (ICoreObject connector in ioDeviceConnectors)
            {
                // read the features
                DeviceItemFeatures deviceItemFeatures = (DeviceItemFeatures)connector.GetAttribute<long>("Siemens.Welrator.HwConfiguration.Model.IDeviceItemData", 
                    "DeviceItemFeatures");

                // Each connector is read and written in turn, and the adjusted value is stored
                // back as a long.
                connector.SetAttribute("DeviceItemFeatures", "Siemens.Welrator.HwConfiguration.Model.IDeviceItemData",
                    adjustFlags(deviceItemFeatures));
            }
        }
    }
}
