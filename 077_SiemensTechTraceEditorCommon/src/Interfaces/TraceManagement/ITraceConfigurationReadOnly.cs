namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    public interface ITraceConfigurationReadOnly
    {
        Siemens.Automation.ObjectFrame.ICoreObject DeviceCoreObject { get; }
        System.Xml.XmlTextReader GetDeviceData();
    }
}
