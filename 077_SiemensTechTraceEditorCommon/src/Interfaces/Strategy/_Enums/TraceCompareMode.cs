namespace Siemens.TechTrace.Editor.Interfaces.Strategy._Enums
{
    /// <summary>Which kind of trace configurations are compared.</summary>
    public enum TraceCompareMode
    {
        Standard,
        Ltt
    }
}
