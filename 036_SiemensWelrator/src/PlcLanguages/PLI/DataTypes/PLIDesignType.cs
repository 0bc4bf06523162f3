namespace Siemens.Welrator.PlcLanguages.PLI.DataTypes
{
    /// <summary>
    /// The plidesign type of the PLC languages (named by StructuredTextOpns).
    /// </summary>
    public class PLIDesignType
    {
    }
}
