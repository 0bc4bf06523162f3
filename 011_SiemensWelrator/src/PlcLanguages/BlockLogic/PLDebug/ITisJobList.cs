namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// The tis job list of the PLC languages.
    /// </summary>
    public interface ITisJobList
    {
    }
}
