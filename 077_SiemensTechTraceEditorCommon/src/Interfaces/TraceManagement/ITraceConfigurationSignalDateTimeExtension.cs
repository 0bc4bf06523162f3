namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration signal that also takes the date and time type of its tag with its address.</summary>
    public interface ITraceConfigurationSignalDateTimeExtension : ITraceConfigurationSignal
    {
        void SetAddressInformation(string address, string dataType, TraceConfigurationSignalTypeCode dataTypeCode, uint bitOffset, TraceDisplayFormatPreset displayFormatPreset, DateTimeSignalTypeCode dateTimeTypeCode, SignalIconType signalIconType);
    }
}
