/*
 * Indexes the head modules of one device by position number, so that a head module's position and
 * the IO devices under a position's interfaces can be looked up. Init fills the index only when
 * the checker reports redundant IM support and the device can be found. Until Init has filled it,
 * or when Init returns false, PositionOf gives None, IODeviceConnectorsOf gives null and
 * HeadModuleExists gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    internal class RedundantIMDevice : IRedundantIMDevice
    {
        private readonly ICoreObject m_Headmodule;
        private readonly IRedundantIMSupportedChecker m_RedundantIMChecker;
        private readonly IDictionary<int, ICoreObject> m_Headmodules = new Dictionary<int, ICoreObject>();

        internal RedundantIMDevice(ICoreObject headbmodule, IRedundantIMSupportedChecker redundantIMChecker)
        {
            m_Headmodule = headbmodule;
            m_RedundantIMChecker = redundantIMChecker;
        }

        bool IRedundantIMDevice.Init()
        {
            bool initialized = false;
            if (m_RedundantIMChecker.RedundantIMSupported())
            {
                ICoreObject device = NavigationUtilities.GetDevice(m_Headmodule);
                if (device != null)
                {
                    // read the position number of each head module of the device
                    foreach (var headmodule in NavigationUtilities.GetModulesOfDevice(device, false).
                        Where(item => DeviceItemType.IsHeadmodule(item)))
                    {
                        var positionNumber = headmodule.GetAttribute<int>("Siemens.Welrator.HwConfiguration.Model.IDeviceItemData",
                            "PositionNumber");
                        // If two head modules have the same PositionNumber, the later one replaces
                        // the earlier in the index.
                        m_Headmodules[positionNumber] = headmodule;
                    }
                    initialized = true;
                }
            }

            return initialized;
        }

        HeadModulePosition IRedundantIMDevice.PositionOf(ICoreObject headmodule)
        {
            IEnumerable<int> positionNumbers = m_Headmodules.
                Where(h => h.Value.Id == headmodule.Id).
                Select(h => h.Key);

            // Matching is by Id, not by reference, and only a single match gives a position. The
            // int key is cast through short to HeadModulePosition, so position 1 becomes the
            // member whose value is 1.
            if (positionNumbers.Count() == 1)
            {
                return (HeadModulePosition)(short)positionNumbers.First();
            }

            return HeadModulePosition.None;
        }

        IEnumerable<ICoreObject> IRedundantIMDevice.IODeviceConnectorsOf(HeadModulePosition headmodulePos)
        {
            ICoreObject headModule;
            // A position with no head module returns null rather than an empty list, so callers
            // must test for null.
            if (m_Headmodules.TryGetValue((int)headmodulePos, out headModule))
            {
                List<ICoreObject> connectors = new List<ICoreObject>();
                // The submodule enumerator is disposed after the IO devices of every interface
                // submodule have been gathered into one list.
                using (var submoduleEnum = NavigationUtilities.GetInterfaceSubmodules(headModule))
                {

                    foreach (ICoreObject submodule in submoduleEnum)
                    {
                        connectors.AddRange(NavigationUtilities.GetIODevices(submodule));
                    }
                }
                return connectors;
            }

            return null;
        }

        bool IRedundantIMDevice.HeadModuleExists(HeadModulePosition headmodulePosition)
        {
            return m_Headmodules.ContainsKey((int)headmodulePosition);
        }
    }
}
