namespace Siemens.Welrator.PlcLanguages.PLI.DataTypes
{
    /// <summary>
    /// The plipath type of the PLC languages (named by StructuredTextOpns).
    /// </summary>
    public class PLIPathType
    {
    }
}
