/*
 * Adds duration settings to the base sample event: a duration with its unit and maximum, a text
 * form of the maximum, and a full-buffer option.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    internal interface IDeviceConfigurationSampleEvent : IBaseDeviceConfigurationSampleEvent
    {
        uint Duration { get; set; }  

        uint DurationMaximum { get; }

        DurationUnit DurationUnit { get; set; }

        string MaximumDuration { get; }

        bool UseDurationFullBuffer { get; set; }        
    }
}
