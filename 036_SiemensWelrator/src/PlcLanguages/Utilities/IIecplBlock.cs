namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The iecpl block of the PLC languages (named by Helper2).
    /// </summary>
    public interface IIecplBlock
    {
    }
}
