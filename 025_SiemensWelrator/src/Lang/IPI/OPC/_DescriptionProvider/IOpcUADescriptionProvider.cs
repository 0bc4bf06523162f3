namespace Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider
{
    /// <summary>
    /// The opc uadescription provider, as its users call it.
    /// </summary>
    public interface IOpcUADescriptionProvider
    {
    }
}
