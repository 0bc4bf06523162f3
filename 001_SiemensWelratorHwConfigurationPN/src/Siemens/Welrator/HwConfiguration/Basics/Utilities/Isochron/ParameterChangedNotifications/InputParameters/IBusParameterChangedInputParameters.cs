using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters
{
    /// <summary>
    /// What a bus parameter change announces: the CPU concerned, which of its isochronous parts are
    /// meant (filter) and the new value.
    /// </summary>
    public interface IBusParameterChangedInputParameters
    {
        /// <summary>Name of the CPU whose bus parameter changed.</summary>
        string CpuName { get; }

        /// <summary>Selects the isochronous IO systems the change concerns.</summary>
        BusParameterChangedFilter Filter { get; }

        /// <summary>The new value of the parameter.</summary>
        object Value { get; }
    }
}
