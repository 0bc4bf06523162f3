namespace Siemens.Welrator.Lang.IPI.OPC
{
    /// <summary>
    /// The opc uadescription, as its users call it.
    /// </summary>
    public interface IOpcUADescription
    {
    }
}
