using System.Collections.Generic;

namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>A diagnostics entry of a motion control command: its block, technology object, parameters and call stack.</summary>
    public interface ITODiagnosticsFBEntry : ITODiagnosticsEntry
    {
        string BlockName { get; }
        string MainTO { get; }
        FBTypeEnum FBType { get; }
        bool ParsingError { get; }
        ICollection<ITODiagnosticsFBParameter> StaticParameter { get; }
        ICollection<ITODiagnosticsFBParameter> InputParameter { get; }
        ICollection<ITODiagnosticsFBParameter> OutputParameter { get; }
        ITODiagnosticsDataStructure TOStructure { get; }
        ITODiagnosticsDataStructure MotionStructure { get; }
        IList<IUIStackElement> Stack { get; }
        IDBInstanceData DBInstanceData { get; }
    }
}
