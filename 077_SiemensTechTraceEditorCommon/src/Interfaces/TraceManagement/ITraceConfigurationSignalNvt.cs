namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration signal of a named value type: the named values its values are shown by.</summary>
    public interface ITraceConfigurationSignalNvt : ITraceConfigurationSignal
    {
        /// <summary>The named values by name; null where the signal's type is no named value type.</summary>
        System.Collections.Generic.IDictionary<string, Siemens.TechTrace.Editor.Interfaces.Sampling.ValueUnion> NvtValues { get; set; }
    }
}
