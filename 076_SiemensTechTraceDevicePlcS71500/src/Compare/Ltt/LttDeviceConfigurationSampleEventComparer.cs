namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Ltt
{
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;

    /// <summary>
    /// Long-term trace sample event comparer: its sample event has no settings beyond those the base comparer compares.
    /// </summary>
    internal sealed class LttDeviceConfigurationSampleEventComparer : BaseDeviceConfigurationSampleEventComparer<IBaseDeviceConfigurationSampleEvent>
    {
    }
}
