/*
 * Reads two redundancy capability attributes from an interface submodule's config object. The
 * first is an integer of CPU-supported redundancy levels, which
 * SupportedRedundancyLevelCheckUtility tests as a bit set. The second is a flag for S2 support on
 * a decentral device. Both methods throw on a null argument and pass 0 or false as the final
 * argument.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    public class SupportedRedundancyLevelAttributeUtility : ISupportedRedundancyLevelAttributeUtility
    {
        public int GetSupportedRedundancyLevelsOfCPU(ICoreObject ifSubmodule)
        {
            if (ifSubmodule == null)
            {
                throw new ArgumentNullException(nameof(ifSubmodule));
            }

            // The explicit cast raises InvalidCastException if the config object does not
            // implement IConfigObject.
            return ((IConfigObject)ifSubmodule.GetConfigObject()).AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);
        }

        public bool IsS2SupportedByDecentralDevice(ICoreObject ifSubmodule)
        {
            if (ifSubmodule == null)
            {
                throw new ArgumentNullException(nameof(ifSubmodule));
            }

            return ((IConfigObject)ifSubmodule.GetConfigObject()).AttributeAccess.GetAnyAttribute<bool>("PnIoRedundantARSupported", new AttributeAccessCode(), false);
        }
    }
}
