namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis value of the PLC languages.
    /// </summary>
    public interface ITisValue
    {
    }
}
