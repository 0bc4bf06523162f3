using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter
{
    /// <summary>
    /// The change concerns the isochronous IO systems depending on the send clock of the CPU's own (central) PN interface.
    /// </summary>
    public class CentralSendclockFilter : BusParameterChangedFilter
    {
        public CentralSendclockFilter(IDictionary<string, object> filterArguments)
            : base(filterArguments)
        {
        }
    }
}
