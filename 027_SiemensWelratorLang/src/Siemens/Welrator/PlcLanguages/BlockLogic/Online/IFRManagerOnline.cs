namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// The frmanager online of the PLC languages.
    /// </summary>
    public interface IFRManagerOnline
    {
    }
}
