namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The strategy of one trace device: it describes the device and creates the logic objects for it.</summary>
    public interface ITraceDeviceStrategy
    {
        string DeviceCategory { get; }
        string DeviceType { get; }
        string DeviceOrderNumber { get; }
        string DeviceFirmwareVersion { get; }
        bool Initialize(Siemens.Automation.ObjectFrame.ICoreObject deviceCoreObject, System.Func<string, ITraceDeviceJobLogic> traceJobCreator, System.Action<ITraceDeviceJobLogic> traceJobDeleter);
        ITraceDeviceConfigurationLogic CreateConfigurationLogic();
        ITraceDeviceJobLogic CreateJobLogic();
        ITraceDeviceRecordLogic CreateRecordLogic();
        void DeleteLogic(ITraceDeviceLogic logic);
        bool TryGetJobs();
    }
}
