using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters
{
    /// <summary>
    /// Announces a new bus cycle (send clock) of a CPU's IO system; the value is in nanoseconds.
    /// </summary>
    public class BusCycleChangedInputParameters : IBusParameterChangedInputParameters
    {
        public string CpuName { get; set; }

        /// <summary>The object the isochronous IO systems are built from (the CPU or its PN interface).</summary>
        public BuilderWrapper BuilderWrapper { get; set; }

        public BusParameterChangedFilter Filter { get; set; }

        /// <summary>Answers the isochronous questions (application cycles, delay limits) for the IO systems.</summary>
        public IHwcnIsochronInfoProvider HwcnIsoInfoProvider { get; set; }

        /// <summary>The new bus cycle in nanoseconds.</summary>
        public decimal NewValue { get; set; }

        object IBusParameterChangedInputParameters.Value => NewValue;
    }
}
