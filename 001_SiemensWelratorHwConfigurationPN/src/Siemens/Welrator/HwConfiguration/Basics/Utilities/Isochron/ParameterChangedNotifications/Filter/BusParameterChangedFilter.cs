using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter
{
    /// <summary>
    /// Selects which isochronous IO systems a bus parameter change concerns; the kind of filter
    /// names the source of the change, the arguments narrow it further (none when empty).
    /// </summary>
    public abstract class BusParameterChangedFilter
    {
        protected BusParameterChangedFilter(IDictionary<string, object> filterArguments)
        {
            FilterArguments = filterArguments ?? new Dictionary<string, object>();
        }

        /// <summary>Further arguments of the filter.</summary>
        public IDictionary<string, object> FilterArguments { get; }
    }
}
