using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters
{
    /// <summary>
    /// Announces a new number (position number) of a CPU's IO system.
    /// </summary>
    public class BusNumberChangedInputParameters : IBusParameterChangedInputParameters
    {
        public string CpuName { get; set; }

        public BusParameterChangedFilter Filter { get; set; }

        /// <summary>The new number of the IO system.</summary>
        public int NewValue { get; set; }

        object IBusParameterChangedInputParameters.Value => NewValue;
    }
}
