namespace Siemens.Welrator.Lang.IPI.OPC
{
    /// <summary>
    /// The opc uadescription, as its users call it: a text and its locale.
    /// </summary>
    public interface IOpcUADescription
    {
        string Locale { get; }

        string Value { get; }
    }
}
