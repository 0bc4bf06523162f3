/*
 * Answers whether technology object event recording or saving traces to card may be enabled for a
 * standard container, and is told when the trigger mode changes.
 */
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal interface IIncompatibleFeatureHelper
    {
        bool CanEnableToEvents(IConfigurationContainer configurationContainer);
        bool CanEnableTrace2Card(IConfigurationContainer configurationContainer);
        void TriggerModeChanged(IConfigurationContainer configurationContainer, TriggerMode triggerMode);
    }
}
