namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// A supplier of monitored values (a debug unit or structure monitoring supplier) that works on a
    /// monitoring service; initialized for one compile unit (or none) and closed when released.
    /// </summary>
    public interface IMonitoringSupplier
    {
        void Initialize(IMonitoringService monitoringService, int? compileUnitRefId);

        void Close();
    }
}
