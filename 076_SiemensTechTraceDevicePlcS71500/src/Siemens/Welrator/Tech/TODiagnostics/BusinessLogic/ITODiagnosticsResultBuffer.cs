using System.Collections.Generic;

namespace Siemens.Welrator.Tech.TODiagnostics.BusinessLogic
{
    /// <summary>The entries of a diagnostics buffer read from the device, in the order shown.</summary>
    public interface ITODiagnosticsResultBuffer
    {
        IList<ITODiagnosticsEntry> UIEntries { get; }
    }
}
