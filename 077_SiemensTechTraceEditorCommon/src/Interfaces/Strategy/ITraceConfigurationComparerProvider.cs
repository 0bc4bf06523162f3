namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>Gives the comparer of trace configurations for a compare mode.</summary>
    public interface ITraceConfigurationComparerProvider
    {
        bool TryGetComparer(Siemens.TechTrace.Editor.Interfaces.Strategy._Enums.TraceCompareMode traceCompareMode, out System.Collections.Generic.IEqualityComparer<Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfigurationReadOnly> comparer);
    }
}
