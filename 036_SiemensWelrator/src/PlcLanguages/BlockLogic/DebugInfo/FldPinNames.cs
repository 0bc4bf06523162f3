namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    /// <summary>
    /// The fld pin names of the PLC languages (named by DemuxGate, MuxGate).
    /// </summary>
    public class FldPinNames
    {
    }
}
