namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>A signal of a named-value type: its values by name.</summary>
    public interface INvtSignal
    {
        System.Collections.Generic.IDictionary<string, Siemens.TechTrace.Editor.Interfaces.Sampling.ValueUnion> NvtValues { get; }
    }
}
