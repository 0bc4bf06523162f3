namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The attributes of the PLUS tis device capabilities.
    /// </summary>
    public enum PlusCapsAttribute
    {
        OutputEnable,
        LittleEndian,
        PerfWidth,
        ReqSeqNo,
    }
}
