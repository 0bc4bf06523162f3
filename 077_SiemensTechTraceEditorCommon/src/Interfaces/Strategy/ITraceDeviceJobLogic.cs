namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a trace job on the device: install, activate and read it.</summary>
    public interface ITraceDeviceJobLogic : ITraceDeviceLogic
    {
        void ReadRecord(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceRecord record, bool readOnly);
        bool JobActive { get; }
        bool JobReadOnly { get; }
        bool JobActiveHandlingEnabled { get; }
        bool ReadJobHandlingEnabled { get; }
        bool InstallJob();
        bool RemoveJob();
        bool ActivateJob();
        bool DeactivateJob();
        bool StartReadJob();
        bool StopReadJob();
    }
}
