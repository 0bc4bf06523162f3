namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>Where a trace configuration is read from or written to.</summary>
    public enum TraceConfigurationSource
    {
        Persisting
    }
}
