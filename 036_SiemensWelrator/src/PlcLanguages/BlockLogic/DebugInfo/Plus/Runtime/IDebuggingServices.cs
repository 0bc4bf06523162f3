namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// The debugging services of one block, made by IDebuggingServiceFactory from the block's debug
    /// information (used by DebugBlockSupplierPlusFactory and PlusDebugBlockInformation).
    /// </summary>
    public interface IDebuggingServices
    {
        IReverseLookupService GetReverseLookupService();

        ICallPathService GetCallPathService();

        IBreakPointsService GetBreakPointsService();

        IMonitoringService GetMonitoringService(IMonitoringBlock block);
    }
}
