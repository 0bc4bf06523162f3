namespace Siemens.TechTrace.Editor.Interfaces.Strategy._Enums
{
    /// <summary>Trace features a device may support.</summary>
    public enum TraceDeviceSupportedFeatures
    {
        AtEvent,
        CdtSignals
    }
}
