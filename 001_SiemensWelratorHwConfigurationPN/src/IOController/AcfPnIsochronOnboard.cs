/*
 * Narrows the base isochronous configuration so that the I/O modules reported for clock
 * synchronization are every element of the configuration object that IsIoModule accepts, with no
 * further test.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    [AcfAttribute("AcfPnIsochronOnboard", 16, 0, 0, 0)]
    internal class AcfPnIsochronOnboard : AcfPnIsochronCentral
    {
        public AcfPnIsochronOnboard(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        public override List<IConfigBase> IoModulesWithClockSyncSupport()
        {
            // A null element sequence yields an empty list, so callers never receive null from
            // this override.
            return ConfigObject.GetElements()?.Cast<IConfigBase>().
                Where(element => IsIoModule(element)).ToList() ??
                new List<IConfigBase>();
        }
    }
}
