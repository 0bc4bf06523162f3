namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The endian buffer of the PLC languages (named by BISAsSSB).
    /// </summary>
    public class EndianBuffer
    {
    }
}
