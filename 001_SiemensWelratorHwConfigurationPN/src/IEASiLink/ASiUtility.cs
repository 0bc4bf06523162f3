using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
    /// <summary>
    /// The AS-i networks of an IE/AS-i link: each AS-i master (a master submodule of the link, by position) carries
    /// one AS-i network whose slaves are the head modules of its master system; a slave's AS-i address is the
    /// "Address" of its node.
    /// </summary>
    internal static class ASiUtility
    {
        /// <summary>The slaves of the AS-i network with the number (1 the first master's, 2 the second's; 0 all) of the link's head module.</summary>
        public static IList<ICoreObject> GetConnectedSlaves(IConfigBase masterModule, IConfigBase interfaceSubmodule, int network)
        {
            if (masterModule == null)
            {
                return new List<ICoreObject>();
            }
            IConfigBase device = (IConfigBase)NavigationUtilities.GetDevice(masterModule) ?? masterModule;
            List<IConfigObject> masters = NavigationUtilities.GetModulesOfDevice(device.CoreObject, true)
                .Where(DeviceItemType.IsMaster)
                .Select(m => masterModule.HwcnBasicsFacade.GetConfigObject(m))
                .Where(m => m != null)
                .OrderBy(m => AttributeUtilities.GetRackNr(m.CoreObject))
                .ThenBy(m => AttributeUtilities.GetPositionNumber(NavigationUtilities.GetModule(m) ?? m))
                .ToList();
            IEnumerable<IConfigObject> selected = network <= 0 ? masters : masters.Skip(network - 1).Take(1);
            return selected.SelectMany(m => NavigationUtilities.GetSlavesOfDpMaster(m) ?? Enumerable.Empty<IConfigObject>())
                .Select(slave => slave.CoreObject)
                .Distinct()
                .ToList();
        }

        /// <summary>The AS-i address of the slave (its node's "Address"); -1 when it has none.</summary>
        public static int getSlaveAsiAddress(ICoreObject slave)
        {
            return AttributeUtilities.GetSlaveAddress(slave?.GetConfigObject());
        }

        public static int getSlaveAsiAddress(IConfigBase slave)
        {
            return AttributeUtilities.GetSlaveAddress(slave);
        }

        /// <summary>The AS-i address of the slave in the master's network.</summary>
        public static int getSlaveAsiAddress(ICoreObject slave, IConfigBase master)
        {
            return getSlaveAsiAddress(slave);
        }
    }
}
