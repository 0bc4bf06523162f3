/*
 * Derives from AcfCentralIsoDeviceChecker and changes only how the modules with clock sync support
 * are found. It takes the direct child elements of this ACF's configuration object and keeps those
 * that the inherited IsIoModule accepts.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.DomainManagement;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    [Acf(@"AcfOnboardIsoDeviceChecker", 16, 0, 0, 0)]
    internal class AcfOnboardIsoDeviceChecker : AcfCentralIsoDeviceChecker
    {
        public AcfOnboardIsoDeviceChecker(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override List<IConfigBase> GetIoModulesWithClockSyncSupport()
        {
            IConfigObjectCollection children = AcfManager.ConfigObject.GetElements();

            // Cast throws if a child is not an IConfigBase, and a null child collection gives a
            // new empty list instead of null.
            return children?.Cast<IConfigBase>().Where(element => IsIoModule(element)).ToList() 
                    ?? new List<IConfigBase>();

        }
    }
}
