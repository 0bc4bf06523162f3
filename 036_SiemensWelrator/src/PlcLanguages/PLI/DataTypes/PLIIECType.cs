namespace Siemens.Welrator.PlcLanguages.PLI.DataTypes
{
    /// <summary>
    /// The pliiectype of the PLC languages (named by StructuredTextOpns).
    /// </summary>
    public class PLIIECType
    {
    }
}
