namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The ipi target attributes values its users tell apart.
    /// </summary>
    [System.Flags]
    public enum IpiTargetAttributes
    {
        None = 0,
        Any = 1 << 0,
        InterfaceModified = 1 << 1,
        Name = 1 << 2,
        Number = 1 << 3,
        RId = 1 << 4,
        InstanceType = 1 << 5,
        IpiTypeId = 1 << 6,
        IpiInstanceId = 1 << 7,
        Modified = 1 << 8
    }
}
