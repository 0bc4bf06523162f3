namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a measurement saved on the device (memory card).</summary>
    public interface ITraceDeviceMeasurementLogic : ITraceDeviceLogic
    {
        void ReadRecord(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceRecord record, bool readOnly);
        bool IsReadOnly { get; }
        bool ReadMeasurementHandlingEnabled { get; }
        bool RemoveMeasurement();
        bool StartReadMeasurement();
        bool StopReadMeasurement();
    }
}
