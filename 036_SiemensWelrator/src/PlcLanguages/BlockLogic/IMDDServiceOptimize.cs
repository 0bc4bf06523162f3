namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice optimize of the PLC languages (implemented or extended by IMDDPlusServiceOptimize, MddServiceOptimize).
    /// </summary>
    public interface IMDDServiceOptimize
    {
    }
}
