namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The optimize service of the classic PLCs (implemented by MddServiceClassicOptimize).
    /// </summary>
    public interface IMDDClassicServiceOptimize : IMDDServiceOptimize
    {
    }
}
