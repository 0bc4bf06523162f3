/*
 * Actions named by IDeviceConfigurationPersistentTraces.RecordingAction; Deactivate is the zero
 * default.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    internal enum RecordingAction
    {
        Deactivate,
        Overwrite
    }
}
