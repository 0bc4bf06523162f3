using Siemens.Welrator.Lang.Debug.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A monitor job of the test and commissioning server: it reads the data addresses appended to it.
    /// </summary>
    public interface ITisMonitorJob : ITisJob
    {
        MonitoringOptimizationLevel OptimizeLevel { get; }

        TisResult SetOptimizeLevel(MonitoringOptimizationLevel level);

        TisResult Append(ITisDataAddress dataAddress, out ITisValue value);
    }
}
