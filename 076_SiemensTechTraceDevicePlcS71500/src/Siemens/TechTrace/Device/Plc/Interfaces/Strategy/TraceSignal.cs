using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.Interfaces.Strategy
{
    /// <summary>
    /// One signal of a trace job as it is read: the controller's trace value, the editor's signal and the signal's
    /// column in the record's samples.
    /// </summary>
    internal class TraceSignal
    {
        public IDebugTraceValue DebugRecordSignal { get; set; }
        public ITraceConfigurationSignal TraceRecordSignal { get; set; }
        public int Index { get; set; }
    }
}
