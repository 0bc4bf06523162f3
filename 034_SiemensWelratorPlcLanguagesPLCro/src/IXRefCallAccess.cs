namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The xref call access of the PLC languages (named by PSCollectionBase).
    /// </summary>
    public interface IXRefCallAccess
    {
    }
}
