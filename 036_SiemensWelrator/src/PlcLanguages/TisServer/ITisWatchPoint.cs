namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis watch point of the PLC languages.
    /// </summary>
    public interface ITisWatchPoint
    {
    }
}
