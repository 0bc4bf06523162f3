namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>Why the device data of a configuration is written.</summary>
    public enum WriteDeviceDataReason
    {
        WriteToModel
    }
}
