namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration as read: its device, names, signals and the device data of the configuration.</summary>
    public interface ITraceConfigurationReadOnly
    {
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        System.Xml.XmlTextReader GetDeviceData();
        System.Guid Id { get; }
        string ConfigurationName { get; }
        string ConfigurationAuthor { get; }
        string ConfigurationComment { get; }
        TraceConfigurationSource Source { get; }
        Siemens.Automation.ObjectFrame.ICoreObject TraceCoreObject { get; }
        System.Collections.Generic.IList<ITraceConfigurationSignal> Signals { get; }
        bool IsEmptyTrace { get; }
        ulong CycleTimeInNs { get; }
        string TraceClientId { get; }
    }
}
