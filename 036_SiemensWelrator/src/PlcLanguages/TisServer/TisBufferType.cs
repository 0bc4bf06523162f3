namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The kind of buffer a tis value holds (named by DebugValue, DebugDevice, DebugControlAndMonitorJob).
    /// </summary>
    public enum TisBufferType
    {
        Byte,
        Bit,
        Int8,
        Int16,
        Int32,
        Int64,
        Real,
        Lreal,
        String,
        Wstring,
        rData,
        TisBigEndianBuffer,
    }
}
