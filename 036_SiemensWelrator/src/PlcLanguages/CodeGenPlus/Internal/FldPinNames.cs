namespace Siemens.Welrator.PlcLanguages.CodeGenPlus.Internal
{
    /// <summary>
    /// The fld pin names of the PLC languages (named by DemuxGate, MuxGate).
    /// </summary>
    public class FldPinNames
    {
    }
}
