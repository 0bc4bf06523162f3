using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Cache which updates PLCInfo.
    /// It detects changes in the hardware project and updates PLCInfo.
    /// PLCInfo will be created on demand.
    /// </summary>
    public interface ITargetInfoCacheInternal : ITargetInfoCache
    {
        /// <summary>
        /// Updates the cache entry and invalidates the PLCs related documents 
        /// if a hardware project version update has happened since last PLCInfo update.
        /// </summary>
        /// <param name="controllerTarget">Current controller target.</param>
        /// <param name="eventType">Current update type (plc or second handler-exchange, download or Undo/Redo plc exchange).</param>
        void UpdateTargetInfoCache(ICoreObject controllerTarget, MddVersionUpdateEventAction eventType);

        /// <summary>
        /// Updates the cache from the specified data provider.
        /// </summary>
        /// <param name="controllerTarget">Current controller target.</param>
        /// <param name="dataProvider">Data provider, which holds the data to update the target info.</param>
        void UpdateData(ICoreObject controllerTarget, ITargetInfoDataProvider dataProvider);
    }
}
