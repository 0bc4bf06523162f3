namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces
{
    /// <summary>
    /// The method service of the PLC languages (named by AddInfoManager, CalleeListImpl, MethodInfoProvider).
    /// </summary>
    public interface IMethodService
    {
        /// <summary>The index of the method block of the given number in its class block's method list.</summary>
        int GetIndexFromMethodList(Siemens.Automation.ObjectFrame.ICoreObject methodCoreObject, ushort blockNumber);
    }
}
