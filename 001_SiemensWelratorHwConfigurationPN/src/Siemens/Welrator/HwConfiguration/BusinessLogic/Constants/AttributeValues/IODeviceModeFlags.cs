namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Flags of an IO device's mode in its SDB: prioritized startup (FSU) adds 0x10, as the other SDB strategies add it.</summary>
    [System.Flags]
    public enum IODeviceModeFlags : uint
    {
        None = 0,
        FSUPriority = 0x10
    }
}
