namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A signal of a trace record; a signal of a bit string can be expanded into one signal per bit.</summary>
    public interface ITraceRecordSignal : ITraceConfigurationSignal
    {
        string Unit { get; set; }
        bool IsExpandable { get; }
        bool IsExpanded { get; }
        System.Collections.Generic.IEnumerable<ITraceRecordSignal> ExpandedRecordSignals { get; }
        bool ExpandRecordSignals(TraceConfigurationSignalTypeCode dataTypeCode, string nameFormat, string dataType, TraceDisplayFormatPreset displayFormatPreset);
        void ClearExpandedRecordSignals();
    }
}
