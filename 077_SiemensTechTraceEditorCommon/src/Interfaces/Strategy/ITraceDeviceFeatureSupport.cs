namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>Tells which trace features a device supports.</summary>
    public interface ITraceDeviceFeatureSupport
    {
        bool IsFeatureSupported(Siemens.TechTrace.Editor.Interfaces.Strategy._Enums.TraceDeviceSupportedFeatures supportedFeatures);
    }
}
