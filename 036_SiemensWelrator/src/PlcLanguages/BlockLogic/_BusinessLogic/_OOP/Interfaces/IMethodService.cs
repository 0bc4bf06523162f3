namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces
{
    /// <summary>
    /// The method service of the PLC languages (named by AddInfoManager, CalleeListImpl, MethodInfoProvider).
    /// </summary>
    public interface IMethodService
    {
    }
}
