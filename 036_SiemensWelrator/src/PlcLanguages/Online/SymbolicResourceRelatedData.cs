namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The symbolic resource related data of the PLC languages (named by IPlusCheckBeforeUnitDownload).
    /// </summary>
    public class SymbolicResourceRelatedData
    {
    }
}
