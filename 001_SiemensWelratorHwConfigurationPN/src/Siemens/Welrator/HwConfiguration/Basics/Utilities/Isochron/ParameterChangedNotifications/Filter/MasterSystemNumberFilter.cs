using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter
{
    /// <summary>
    /// The change concerns the isochronous IO systems depending on the number of the CPU's IO (master) system.
    /// </summary>
    public class MasterSystemNumberFilter : BusParameterChangedFilter
    {
        public MasterSystemNumberFilter(IDictionary<string, object> filterArguments)
            : base(filterArguments)
        {
        }
    }
}
