namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A signal of a trace configuration: the tag it records, its type and how it is shown.</summary>
    public interface ITraceConfigurationSignal : System.ComponentModel.INotifyPropertyChanged
    {
        System.Drawing.Color DisplayColor { get; set; }
        int SignalId { get; }
        string Name { get; set; }
        string Comment { get; set; }
        string DataType { get; }
        TraceConfigurationSignalTypeCode DataTypeCode { get; }
        string Address { get; }
        uint BitSize { get; }
        uint BitOffset { get; }
        TraceDisplayFormatPreset DisplayFormatPreset { get; }
        void SetAddressInformation(string address, string dataType, TraceConfigurationSignalTypeCode dataTypeCode, uint bitOffset, TraceDisplayFormatPreset displayFormatPreset, SignalIconType signalIconType);
    }
}
