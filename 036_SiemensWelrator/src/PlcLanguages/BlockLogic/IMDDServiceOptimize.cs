namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice optimize of the PLC languages (implemented by IMDDPlusServiceOptimize, MddServiceOptimize).
    /// </summary>
    public interface IMDDServiceOptimize
    {

    }
}
