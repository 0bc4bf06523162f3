namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The states a dependency tree item's DirtyFlag holds as a bit set; each is tested with a mask.
    /// </summary>
    [System.Flags]
    internal enum DirtyFlags : long
    {
        None = 0,
        InterfaceTimestampConflict = 1,
        DateTimeConsistency = 2,
        InstanceDBChanged = 4,
        RecursiveCallsInMultiInstance = 8,
        UDTChanged = 16
    }
}
