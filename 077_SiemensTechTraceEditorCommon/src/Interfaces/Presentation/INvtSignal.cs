namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    public interface INvtSignal
    {
        System.Collections.Generic.IDictionary<string, Siemens.TechTrace.Editor.Interfaces.Sampling.ValueUnion> NvtValues { get; }
    }
}
