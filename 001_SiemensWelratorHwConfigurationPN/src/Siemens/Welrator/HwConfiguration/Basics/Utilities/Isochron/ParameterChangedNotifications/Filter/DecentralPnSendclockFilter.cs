using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter
{
    /// <summary>
    /// The change concerns the isochronous IO systems depending on the send clock of a PN interface of the IO system (set at the controller interface).
    /// </summary>
    public class DecentralPnSendclockFilter : BusParameterChangedFilter
    {
        public DecentralPnSendclockFilter(IDictionary<string, object> filterArguments)
            : base(filterArguments)
        {
        }
    }
}
