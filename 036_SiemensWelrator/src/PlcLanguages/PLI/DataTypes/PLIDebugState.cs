namespace Siemens.Welrator.PlcLanguages.PLI.DataTypes
{
    /// <summary>
    /// The plidebug state of the PLC languages (named by StructuredTextOpns).
    /// </summary>
    public class PLIDebugState
    {
    }
}
