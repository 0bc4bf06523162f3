namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis lstack element of the PLC languages.
    /// </summary>
    public interface ITisLStackElement
    {
    }
}
