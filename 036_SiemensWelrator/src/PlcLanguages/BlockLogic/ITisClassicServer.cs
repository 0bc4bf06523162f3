namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The tis classic server of the PLC languages (named by AddInfoManager, CalleeListImpl, DebugValueDependencyResolver).
    /// </summary>
    public interface ITisClassicServer
    {
    }
}
