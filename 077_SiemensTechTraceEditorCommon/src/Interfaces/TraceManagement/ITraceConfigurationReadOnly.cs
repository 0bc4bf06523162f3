namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration as read: its device and the device data of the configuration.</summary>
    public interface ITraceConfigurationReadOnly
    {
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        System.Xml.XmlTextReader GetDeviceData();
    }
}
