namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The velvo tro program of the PLC languages (named by LowerUpperBoundGate).
    /// </summary>
    public class VelvoTroProgram
    {
    }
}
