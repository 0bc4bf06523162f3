namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The batch logger of the PLC languages.
    /// </summary>
    public interface IBatchLogger
    {
    }
}
